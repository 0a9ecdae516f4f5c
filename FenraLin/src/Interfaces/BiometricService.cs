using System.Threading.Tasks;

namespace FenraLin.Interfaces
{
    public interface IBiometricService
    {
        Task<BiometricResult> Authenticate();
    }

    public enum BiometricResult
    {
        /// <summary>
        /// None means no outcome, apart from an explicit failure or success.
        /// </summary>
        None,
        Fail,
        Success,
        // The biometric service names these outcomes so: a cancelled check is no outcome.
        Cancel = None,
        Failed = Fail
    }
}
