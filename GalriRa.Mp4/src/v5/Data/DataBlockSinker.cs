using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Helper to push DataBlock(s) to their respective IDataBlockSink(s)
/// </summary>
public class DataBlockSinker : IDataBlockSinker
{
    private readonly Dictionary<DataBlockType, List<IDataBlockSink>> m_sinks;

    /// <summary>
    /// Maps each block type to a typed dispatcher; a type missing here throws KeyNotFoundException
    /// in Sink.
    /// </summary>
    private static readonly Dictionary<DataBlockType, Action<DataBlock, IDataBlockSink, CancellationToken>> s_sinkMethods = new()
    {
        { DataBlockType.Channel, Sink<ChannelsDataBlock> },
        { DataBlockType.Event, Sink<EventDataBlock> },
    };

    /// <summary>
    /// Initialize a new instance of <see cref="DataBlockSinker"/>
    /// </summary>
    /// <param name="sinks">The sinks that DataBlock(s) will be delivered to</param>
    public DataBlockSinker(IReadOnlyList<IDataBlockSink> sinks)
    {
        _ = sinks.ThrowIfNull();

        m_sinks = sinks
            .GroupBy(sink => sink.DataBlockType)
            .ToDictionary(group => group.Key, group => group.ToList());
    }

    /// <summary>
    /// Callback to sink a DataBlock to its respective IDataBlockSink(s)
    /// </summary>
    /// <param name="dataBlock">The DataBlock that had been read from a MP4</param>
    /// <param name="cancellationToken">A cancellation token</param>
    /// <inheritdoc/>
    /// <exception cref="DataBlockReadException">A sink cannot accept the data block.</exception>
    public void Sink(DataBlock dataBlock, CancellationToken cancellationToken = default)
    {
        _ = dataBlock.ThrowIfNull();

        // A block type with no registered sink throws KeyNotFoundException rather than being
        // skipped.
        foreach (IDataBlockSink sink in m_sinks[dataBlock.Type])
        {
            s_sinkMethods[dataBlock.Type](dataBlock, sink, cancellationToken);
        }
    }
    
    /// <summary>
    /// Both the block and the sink must match T; either one mismatching raises
    /// DataBlockReadException instead of being ignored.
    /// </summary>
    private static void Sink<T> (DataBlock blockWrapper, IDataBlockSink sinkWrapper, CancellationToken cancellationToken) where T : DataBlock
    {
        if (blockWrapper is T block && sinkWrapper is IDataBlockSink<T> sink)
        {
            sink.Accept(block, cancellationToken);
            return;
        }

        throw new DataBlockReadException($"Type mismatch: Sink '{sinkWrapper.GetType().Name}' cannot accept block '{blockWrapper.GetType().Name}' (expected block type: '{typeof(T).Name}').");
    }

    /// <summary>
    /// Callback to complete the sinking of all data blocks; such completion could include flushing queues and/or writing buffers
    /// </summary>
    /// <param name="cancellationToken">A cancellation token</param>
    /// <inheritdoc/>
    public async Task CompleteAsync(CancellationToken cancellationToken = default)
    {
        // Sinks are completed one after another, in group order, then in registration order within
        // each group.
        foreach (IDataBlockSink sink in m_sinks.Values.Cast<IReadOnlyList<IDataBlockSink>>().SelectMany(sinks => sinks.Cast<IDataBlockSink>(), (sinks, sink) => sink))
        {
            await sink.CompleteAsync(cancellationToken).ConfigureAwait(false);
        }
    }
}
