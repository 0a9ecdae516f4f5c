/*
 * Contract for turning decimal, float and double values into text, with one overload per type.
 */
namespace FenraLin.Extensions
{
    public interface INumbersToString
    {
        string LocalityToString(decimal value);
        string LocalityToString(float value);
        string LocalityToString(double value);
    }
}
