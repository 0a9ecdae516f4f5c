/*
 * Contract for objects that are advanced by a tick carrying a long timestamp.
 */
namespace FenraLin.Services
{
    public interface ITickable
    {
        void Tick(long timeStamp);
    }
}
