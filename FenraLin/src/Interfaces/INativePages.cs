/*
 * Contract that starts an Android activity and asynchronously returns a ZXing result.
 */
using System.Threading.Tasks;
using ZXing;

namespace FenraLin.Interfaces
{
    public interface INativePages
    {
        Task<Result> StartActivityInAndroid();
    }
}
