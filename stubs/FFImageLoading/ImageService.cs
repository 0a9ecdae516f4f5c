// Stand-in for FFImageLoading's image service: an image loaded from a stream is decoded, scaled
// down when asked, transformed in the order the transformations were added, and encoded again as
// JPEG. The work is done with SkiaSharp instead of the phone's own image libraries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Work;
using SkiaSharp;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream)
        {
            return new TaskParameter(stream);
        }
    }

    public static class TaskParameterExtensions
    {
        public static async Task<Stream> AsJPGStreamAsync(this TaskParameter parameters, int quality = 90)
        {
            using (var source = await parameters.Stream(CancellationToken.None))
            using (var bitmap = parameters.Load(SKBitmap.Decode(source)))
            {
                var result = new MemoryStream();
                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
                {
                    data.SaveTo(result);
                }
                result.Position = 0;
                return result;
            }
        }
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        SKBitmap Transform(SKBitmap source);
    }

    public class TaskParameter
    {
        private readonly List<ITransformation> _transformations = new List<ITransformation>();
        private int _downSampleWidth;
        private int _downSampleHeight;

        internal TaskParameter(Func<CancellationToken, Task<Stream>> stream)
        {
            Stream = stream;
        }

        internal Func<CancellationToken, Task<Stream>> Stream { get; }

        /// <summary>
        /// Scales the image down to fit the given width and height, keeping its proportions; a size of
        /// 0 leaves that side free, and an image already that small is left as it is.
        /// </summary>
        public TaskParameter DownSample(int width = 0, int height = 0)
        {
            _downSampleWidth = width;
            _downSampleHeight = height;
            return this;
        }

        public TaskParameter Transform(ITransformation transformation)
        {
            _transformations.Add(transformation);
            return this;
        }

        internal SKBitmap Load(SKBitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new InvalidDataException("The stream holds no image that can be decoded.");
            }
            var scale = Math.Min(
                _downSampleWidth > 0 ? (double)_downSampleWidth / bitmap.Width : 1,
                _downSampleHeight > 0 ? (double)_downSampleHeight / bitmap.Height : 1);
            if (scale < 1)
            {
                var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
                var scaled = bitmap.Resize(info, new SKSamplingOptions(SKFilterMode.Linear));
                bitmap.Dispose();
                bitmap = scaled;
            }
            foreach (var transformation in _transformations)
            {
                var transformed = transformation.Transform(bitmap);
                bitmap.Dispose();
                bitmap = transformed;
            }
            return bitmap;
        }
    }
}
