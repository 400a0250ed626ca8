/*
 * Each sink receives data blocks of one DataBlockType through Accept and finishes asynchronously
 * through CompleteAsync. In the generic form, T is contravariant and narrows the block type the
 * sink accepts.
 */
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.Mp4.v5.Data;

public interface IDataBlockSink
{
    DataBlockType DataBlockType { get; }

    Task CompleteAsync(
        CancellationToken cancellationToken = default);
}

public interface IDataBlockSink<in T> : IDataBlockSink
    where T : DataBlock
{
    void Accept(
        T dataBlock,
        CancellationToken cancellationToken);
}
