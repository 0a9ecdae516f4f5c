// Stand-in for DryIoc: how long a registered service lives.
namespace DryIoc
{
    public interface IReuse
    {
    }

    public static class Reuse
    {
        /// <summary>A new instance on every resolve.</summary>
        public static readonly IReuse Transient = new Kind();

        /// <summary>One instance for the container, made on first resolve.</summary>
        public static readonly IReuse Singleton = new Kind();

        private sealed class Kind : IReuse
        {
        }
    }
}
