namespace GalriRa.Mp4.v5.Telemetry
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Table that defines rates of recording of telemetry data on a channel by channel basis
    /// </summary>
    public interface IRateTable
    {
        /// <summary>
        /// Gets the unique identifier of the rate table within the telemetry data.
        /// </summary>
        byte Id { get; }

        /// <summary>
        /// Gets the rate definitions included in this table.
        /// </summary>
        IReadOnlyList<IRateDefinition> RateDefinitions { get; }

        /// <summary>
        /// Gets the intervals of channels included in this rate table.
        /// </summary>
        IReadOnlyDictionary<ushort, TimeSpan> ChannelIntervals { get; }

        /// <summary>
        /// Get's the raw value data types indexed by channel id.
        /// </summary>
        void GetRawDataTypes(IDictionary<ushort, NumericDataType> rawDataTypes);
    }
}
