/*
 * Contract for builders that produce a T. Because T is covariant, a builder of a derived type can
 * be used as a builder of its base type.
 */
namespace FenraLin.Services.Dispatcher.Builders
{
    public interface IBuilder<out T>
    {
        T Build();
    }

}
