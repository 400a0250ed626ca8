/*
 * Creates an outing property view model from a tag and an outing, reporting success.
 */
using GalriRa.DataAccess.Documents;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Apps.ViewModels.Outings
{
    public interface IOutingPropertyViewModelFactory
    {
        /// <summary>
        /// Asynchronous; the tuple's success flag tells whether outingPropertyViewModel was
        /// produced.
        /// </summary>
        Task<(bool success, IOutingPropertyViewModel outingPropertyViewModel)> TryCreateAsync(string tag, IOuting outing, CancellationToken cancellationToken = default);
    }
}
