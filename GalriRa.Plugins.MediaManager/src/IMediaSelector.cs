/*
 * Prompts for media and returns the selected items as importables.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalriRa.Plugins.MediaManager
{
    public interface IMediaSelector
    {
        Task<IEnumerable<IImportable>> SelectMediaAsync(string promptMessage);
    }
}
