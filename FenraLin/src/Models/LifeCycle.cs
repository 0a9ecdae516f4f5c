/*
 * Implements ILifeCycle with one settable flag and no behavior of its own.
 */
using FenraLin.Interfaces;

namespace FenraLin.Models
{
    public class LifeCycle : ILifeCycle
    {
        public bool PerformingBiometricsAuthentication { get; set; }
    }
}
