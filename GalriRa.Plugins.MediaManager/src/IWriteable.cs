/*
 * Output target with a path that can be flushed asynchronously.
 */
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IWriteable
    {
        string Path { get; }

        Task FlushAsync();
    }
}
