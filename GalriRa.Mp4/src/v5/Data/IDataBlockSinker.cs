/*
 * Receives data blocks one at a time through Sink, and CompleteAsync finishes the run; its factory
 * supplies the list of sinks.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v5.Data;

public interface IDataBlockSinker
{
    void Sink(DataBlock dataBlock, CancellationToken cancellationToken = default);
    Task CompleteAsync(CancellationToken cancellationToken = default);
}
