using System;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Represents the event data block.
/// </summary>
/// <param name="Timestamp">The time stamp of the data</param>
/// <param name="EventGroup">The event group the reader of this file should process this data with</param>
public record EventDataBlock(TimeSpan Timestamp, IEventGroup EventGroup) : DataBlock(DataBlockType.Event)
{ }
