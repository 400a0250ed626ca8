/*
 * Declares a delegate that assembles a telemetry data definition from an id, two versions, a
 * description, quantities by id, and sequences of rate tables, channels and event groups.
 */
namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using System.Collections.Generic;

    using GalriRa.Tags.Schema;
    
    public delegate ITelemetryDataDefinition TelemetryDataDefinitionFactory(Guid id, Version version, Version schemaVersion, string description, IReadOnlyDictionary<ushort, QuantityTag> quantities, IEnumerable<IRateTable> rateTables, IEnumerable<IChannelProperties> channels, IEnumerable<IEventGroup> eventGroups);
}
