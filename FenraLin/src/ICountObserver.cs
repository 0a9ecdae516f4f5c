/*
 * Async callbacks for counted progress: a reset with the total, increments that default to one,
 * and completion.
 */
using System.Threading.Tasks;

public interface ICountObserver
{
    Task OnReset(int total);
    Task OnIncrement(int increment = 1);
    Task OnComplete();
}
