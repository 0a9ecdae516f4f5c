using System.Threading.Tasks;
using FenraLin.Android.Implementations;
using FenraLin.Interfaces;
using ZXing;
using ZXing.Mobile;

[assembly: Xamarin.Forms.Dependency(typeof(NativePages))]

namespace FenraLin.Android.Implementations
{
    /// <summary>
    /// The native screens the shared code opens: the camera's QR scanner. The QR login asks for it
    /// through DependencyService, so it is registered there as well.
    /// </summary>
    public class NativePages : INativePages
    {
        public Task<Result> StartActivityInAndroid()
        {
            return new MobileBarcodeScanner().Scan();
        }
    }
}
