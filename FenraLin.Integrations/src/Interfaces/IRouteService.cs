/*
 * Computes a route of type R between two points of type T.
 */
using System.Threading.Tasks;

namespace FenraLin.Interfaces
{
    public interface IRouteService<T, R>
    {
        Task<R> ComputeRoute(T origin, T destination);
    }
}
