namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using System.Collections.Generic;
    using GalriRa.Tags.Schema;

    /// <summary>
    /// Root of a telemetry definition; quantities, rate tables, channels and event groups are
    /// looked up by their numeric ids.
    /// </summary>
    public interface ITelemetryDataDefinition
    {
        /// <summary>
        /// Gets the unique identifier of the telemetry definition.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Gets the version of the telemetry data set.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Gets the version of the telemetry data schema.
        /// </summary>
        Version SchemaVersion { get; }

        /// <summary>
        /// Gets a description of the contents of this telemetry data.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets all quantities used in the data indexed by their id. Known quantities are specified by the schema. Ids
        /// of quantities added to the schema in later revisions can be looked up in their respective revision of the
        /// schema.
        /// </summary>
        IReadOnlyDictionary<ushort, QuantityTag> Quantities { get; }

        /// <summary>
        /// Gets all rate definitions in this data.
        /// </summary>
        IReadOnlyDictionary<byte, IRateTable> RateTables { get; }

        /// <summary>
        /// Gets channels indexed by the identifier of their rate tables.
        /// </summary>
        IReadOnlyDictionary<ushort, IChannelProperties> Channels { get; }

        /// <summary>
        /// Gets event groups indexed by their identifier.
        /// </summary>
        IReadOnlyDictionary<ushort, IEventGroup> EventGroups { get; }
    }
}
