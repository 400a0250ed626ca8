using System;
using System.Threading;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// A factory to generate an Event DataBlock
/// </summary>
public class EventDataBlockFactory : IDataBlockFactory
{
    private readonly ITelemetryDataDefinition m_telemetryDataDefinition;

    /// <summary>
    /// Initialize a new instance of <see cref="EventDataBlockFactory"/>
    /// </summary>
    /// <param name="telemetryDataDefinition">The metadata of the telemetry data</param>
    public EventDataBlockFactory(ITelemetryDataDefinition telemetryDataDefinition)
    {
        m_telemetryDataDefinition = telemetryDataDefinition.ThrowIfNull();
    }

    /// <inheritdoc/>
    public DataBlockType DataBlockType => Data.DataBlockType.Event;

    /// <inheritdoc/>
    public DataBlock Create(IStreamReader streamReader, TimeSpan timestamp, CancellationToken cancellationToken)
    {
        _ = streamReader.ThrowIfNull();

        // The event block body is a 2-byte event group ID, looked up in the telemetry definition.
        ushort eventGroupID = streamReader.ReadUnsignedShort();
        if (!m_telemetryDataDefinition.EventGroups.TryGetValue(eventGroupID, out IEventGroup? eventGroup))
        {
            // An unknown ID fails the whole parse rather than skipping the block.
            throw new DataBlockReadException($"Event Group ID {eventGroupID} was not found.");
        }
        return new EventDataBlock(timestamp, eventGroup);
    }
}
