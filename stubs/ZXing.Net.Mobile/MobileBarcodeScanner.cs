// Stand-in for ZXing.Net.Mobile (ZXing.Mobile.MobileBarcodeScanner): there is no camera here, so a
// scan is put to the host as one line through StandInHost.Ask, and the answered line is the text of
// the QR code read. No answer (null), or no host hook set, is a cancelled scan.
using System;
using System.Threading.Tasks;
using ZXing;

namespace ZXing.Mobile
{
    public static class StandInHost
    {
        public static Func<string, Task<string>> Ask { get; set; }
    }

    public class MobileBarcodeScanner
    {
        public async Task<Result> Scan()
        {
            var ask = StandInHost.Ask;
            var text = ask == null ? null : await ask("scan a QR code (type the text it holds)");
            return text == null ? null : new Result(text, null, new ResultPoint[0], BarcodeFormat.QR_CODE);
        }
    }
}
