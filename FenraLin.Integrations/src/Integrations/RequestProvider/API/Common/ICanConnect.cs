using System.Threading.Tasks;

namespace FenraLin.Integrations.RequestProvider.API.Common
{
    /// <summary>
    /// Lets callers probe a service before making real requests.
    /// </summary>
    public interface ICanConnect
    {
        /// <returns>true if a test connect attempt succeeds, false if it fails</returns>
        Task<bool> CanConnect(bool isBgUser);
    }
}
