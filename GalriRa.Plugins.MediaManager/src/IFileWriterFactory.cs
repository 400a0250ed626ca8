/*
 * Creates a writeable target at a given location.
 */
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IFileWriterFactory
    {
        Task<IWriteable> CreateAsync(string location);
    }
}
