using System.Globalization;

namespace FenraLin.Extensions
{
    /// <summary>
    /// Numbers as the device's locale writes them, with at most two decimals (12.5 is "12,5" on a
    /// Danish phone), so that the same locale reads them back.
    /// </summary>
    public class NumbersToString : INumbersToString
    {
        private const string Format = "0.##";

        public string LocalityToString(decimal value) => value.ToString(Format, CultureInfo.CurrentCulture);

        public string LocalityToString(float value) => value.ToString(Format, CultureInfo.CurrentCulture);

        public string LocalityToString(double value) => value.ToString(Format, CultureInfo.CurrentCulture);
    }
}
