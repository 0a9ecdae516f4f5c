/*
 * The three pincode view modes: Default, New and Repeat.
 */
namespace FenraLin.Views
{
    public enum PincodeMode
    {
        Default, New, Repeat
    }
}
