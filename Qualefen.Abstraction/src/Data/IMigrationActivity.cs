/*
 * One cancellable migration step that reports its outcome as a boolean.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Data
{
    public interface IMigrationActivity
    {
        Task<bool> MigrateAsync(CancellationToken cancellationToken = default);
    }
}
