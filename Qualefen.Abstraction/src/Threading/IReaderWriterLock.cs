/*
 * Asynchronous reader/writer lock in which each acquisition completes with an IReleaser.
 */
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface IReaderWriterLock
    {
        Task<IReleaser> ReaderLockAsync();
        Task<IReleaser> WriterLockAsync();
    }
}
