// Stand-in for DryIoc: the container rules the app adjusts.
namespace DryIoc
{
    public sealed class Rules
    {
        public static readonly Rules Default = new Rules(true);

        private Rules(bool throwOnRegisteringDisposableTransient)
        {
            ThrowOnRegisteringDisposableTransient = throwOnRegisteringDisposableTransient;
        }

        internal bool ThrowOnRegisteringDisposableTransient { get; }

        /// <summary>
        /// Accepts disposable types registered as transient; the container does not dispose them.
        /// </summary>
        public Rules WithoutThrowOnRegisteringDisposableTransient()
        {
            return new Rules(false);
        }
    }
}
