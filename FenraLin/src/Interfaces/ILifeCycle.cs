/*
 * Exposes a settable flag showing whether biometric authentication is in progress.
 */
namespace FenraLin.Interfaces
{
    public interface ILifeCycle
    {
        bool PerformingBiometricsAuthentication { get; set; }
    }
}
