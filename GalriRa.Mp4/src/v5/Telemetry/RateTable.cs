/*
 * Groups rate definitions under one byte id, requiring them sorted by interval and allowing each
 * channel id in only one of them. It builds a map from channel id to that channel's interval.
 * GetRawDataTypes copies each channel's raw type into a dictionary the caller supplies.
 */
using System;
using System.Collections.Generic;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class RateTable : IRateTable
    {
        #region Sorting

        private static readonly Comparison<IRateDefinition> s_comparison =
            (x, y) => x.Interval.CompareTo(y.Interval);

        #endregion

        public RateTable(byte id, IReadOnlyList<IRateDefinition> rateDefinitions)
        {
            Id = id;

            RateDefinitions = rateDefinitions.ThrowIfNull(nameof(rateDefinitions));
            // Order is checked by the Ordered extension using a comparison on Interval alone.
            if (!rateDefinitions.Ordered(s_comparison))
            {
                throw new TelemetryDataDefinitionException($"{nameof(rateDefinitions)} must be in order.");
            }

            var channelIntervals = new Dictionary<ushort, TimeSpan>();
            var takenChannelIds = new HashSet<ushort>();
            foreach (var rateDefinition in rateDefinitions)
            {
                foreach (var channelId in rateDefinition.ChannelDefinitions.Keys)
                {
                    // The set check comes before Add, so a channel repeated across rate
                    // definitions throws TelemetryDataDefinitionException rather than the
                    // dictionary's own duplicate-key error.
                    if (!takenChannelIds.Add(channelId))
                    {
                        throw new TelemetryDataDefinitionException($"{nameof(rateDefinitions)} includes the channel of id {channelId} multiple times.");
                    }

                    channelIntervals.Add(channelId, rateDefinition.Interval);
                }
            }
            ChannelIntervals = channelIntervals;
        }

        #region IRateTable Members

        public byte Id { get; }
        public IReadOnlyList<IRateDefinition> RateDefinitions { get; }
        public IReadOnlyDictionary<ushort, TimeSpan> ChannelIntervals { get; }

        public void GetRawDataTypes(IDictionary<ushort, NumericDataType> rawDataTypes)
        {
            if (rawDataTypes == null)
            {
                throw new ArgumentNullException(nameof(rawDataTypes));
            }

            foreach (var definition in RateDefinitions)
            {
                foreach (var channel in definition.ChannelDefinitions.Values)
                {
                    // Entries are written through the indexer, so keys already in the caller's
                    // dictionary are overwritten, other keys are left untouched, and the
                    // dictionary is not cleared first.
                    rawDataTypes[channel.Id] = channel.RawDataType;
                }
            }
        }

        #endregion
    }
}
