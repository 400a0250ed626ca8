/*
 * Reads a byte range of a stream as a run of data blocks. Each block begins with an unsigned
 * 64-bit timestamp in ticks and a one-byte type. The factory registered for that type then reads
 * the rest of the block. Factories are built once, in the constructor, by applying each provider
 * to the telemetry definition.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// A parser to interpret data blocks
/// </summary>
public class DataBlockParser : IDataBlockParser
{
    /// <summary>
    /// Keyed by block type; when two providers give factories for the same type, the later one
    /// replaces the earlier.
    /// </summary>
    private readonly Dictionary<DataBlockType, IDataBlockFactory> m_dataBlockFactoryLookup;

    /// <summary>
    /// Initialize a new instance of <see cref="DataBlockParser"/>
    /// </summary>
    /// <param name="telemetryDataDefinition">The metadata about the telemetry data</param>
    /// <param name="dataBlockFactoryProvider">Data block factories that sent the DataBlockType enum key to the factory</param>
    public DataBlockParser(ITelemetryDataDefinition telemetryDataDefinition, IEnumerable<DataBlockFactoryProvider> dataBlockFactoryProvider)
    {
        _ = telemetryDataDefinition.ThrowIfNull();
        _ = dataBlockFactoryProvider.ThrowIfNull();

        m_dataBlockFactoryLookup = new Dictionary<DataBlockType, IDataBlockFactory>();
        foreach (DataBlockFactoryProvider provider in dataBlockFactoryProvider)
        {
            IDataBlockFactory dataBlockFactory = provider(telemetryDataDefinition);
            m_dataBlockFactoryLookup[dataBlockFactory.DataBlockType] = dataBlockFactory;
        }
    }

    public IEnumerable<DataBlock> ParseSequence(IStreamReader streamReader, ulong size, CancellationToken cancellationToken = default)
    {
        _ = streamReader.ThrowIfNull();

        long startPosition = streamReader.Position;
        ulong endPosition = (ulong)streamReader.Position + size;

        while ((ulong)streamReader.Position < endPosition)
        {
            yield return Parse(streamReader, cancellationToken);
        }

        // Blocks are yielded lazily, so this check runs only once the caller has enumerated them
        // all; if the last block overran the range, for example ending at 125 when start 100 and
        // size 20 end at 120, the read fails.
        if (streamReader.Position != (long)endPosition)
        {
            throw new DataBlockReadException($"Data blocks sequence length exceeded expected length of {nameof(size)}. (Start: {startPosition}, Size: {size}, Expected end: {endPosition}, Current: {streamReader.Position})");
        }
    }

    private DataBlock Parse(IStreamReader streamReader, CancellationToken cancellationToken = default)
    {
        _ = streamReader.ThrowIfNull();

        ulong rawTimestamp = streamReader.ReadUnsignedLong();
        // Larger values would turn negative when cast to long ticks.
        if (rawTimestamp > long.MaxValue)
        {
            throw new DataBlockReadException("rawTimestamp that was read is greater than expected.");
        }
        TimeSpan timestamp = TimeSpan.FromTicks((long)rawTimestamp);
        // Any byte is cast, including values with no defined type; the lookup below rejects those
        // without a factory.
        DataBlockType type = (DataBlockType)streamReader.ReadByte();
        if (!m_dataBlockFactoryLookup.TryGetValue(type, out IDataBlockFactory? factory))
        {
            throw new DataBlockReadException($"Data block type '{type}' is not supported.");
        }
        // The factory consumes the block's payload, which leaves the stream at the start of the
        // next block.
        return factory.Create(streamReader, timestamp, cancellationToken);
    }
}
