/*
 * Contract for asynchronously opening a file from its path.
 */
using System.Threading.Tasks;

namespace FenraLin.Interfaces
{
    public interface IFileOpener
    {
        Task OpenPath(string path);
    }
}
