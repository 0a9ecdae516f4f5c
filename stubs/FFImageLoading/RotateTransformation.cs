// Stand-in for FFImageLoading.Transformations' RotateTransformation: turns the image clockwise by
// the given degrees about its centre, on a canvas large enough to hold the whole turned image.
using System;
using FFImageLoading.Work;
using SkiaSharp;

namespace FFImageLoading.Transformations
{
    public class RotateTransformation : ITransformation
    {
        private readonly double _degrees;

        public RotateTransformation(double degrees)
        {
            _degrees = degrees;
        }

        public SKBitmap Transform(SKBitmap source)
        {
            var radians = _degrees * Math.PI / 180;
            var sin = Math.Abs(Math.Sin(radians));
            var cos = Math.Abs(Math.Cos(radians));
            var width = (int)Math.Round(source.Width * cos + source.Height * sin);
            var height = (int)Math.Round(source.Width * sin + source.Height * cos);

            var rotated = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Translate(width / 2f, height / 2f);
                canvas.RotateDegrees((float)_degrees);
                canvas.Translate(-source.Width / 2f, -source.Height / 2f);
                canvas.DrawBitmap(source, 0, 0);
            }
            return rotated;
        }
    }
}
