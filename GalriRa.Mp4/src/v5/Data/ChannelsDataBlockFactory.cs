/*
 * Decodes one channel data block from a stream into a list of channel data points. Create reads a
 * one-byte rate table id and an unsigned int payload length, then resolves the rate table from the
 * telemetry definition. ReadSamples walks the sample order from the order calculator and reads one
 * raw value for each channel of each rate definition until the payload length is used up. Each
 * value is read through a lookup keyed by the channel's numeric type, which returns a closure
 * holding the typed value. The closure later applies any matching numeric calibration and builds
 * the reading through the reading factory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using GalriRa.DataAccess;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Data
{
    public class ChannelsDataBlockFactory : IDataBlockFactory
    {
        /// <summary>
        /// A deferred step that turns an already read, typed sample into a reading once its
        /// timestamp and channel properties are known, hiding the sample's numeric type from
        /// ReadSamples.
        /// </summary>
        private delegate IChannelReading CreateChannelReading(
            TimeSpan timestamp,
            IChannelProperties channelProperties,
            IChannelReadingFactory channelReadingFactory);

        /// <summary>
        /// Each entry reads its value from the stream as soon as it is invoked, so invoking it
        /// advances the stream. The read method's return type fixes T for the generic closure. A
        /// raw type missing from this table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private static readonly IReadOnlyDictionary<NumericDataType, Func<IStreamReader, CreateChannelReading>>
            s_dataTypeInfoLookup = new Dictionary<NumericDataType, Func<IStreamReader, CreateChannelReading>>
            {
                { NumericDataType.S8, streamReader => GetCreateChannelReadingMethod(streamReader.ReadSignedByte()) },
                { NumericDataType.U8, streamReader => GetCreateChannelReadingMethod(streamReader.ReadByte()) },
                { NumericDataType.S16, streamReader => GetCreateChannelReadingMethod(streamReader.ReadShort()) },
                { NumericDataType.U16, streamReader => GetCreateChannelReadingMethod(streamReader.ReadUnsignedShort()) },
                { NumericDataType.S32, streamReader => GetCreateChannelReadingMethod(streamReader.ReadInt()) },
                { NumericDataType.U32, streamReader => GetCreateChannelReadingMethod(streamReader.ReadUnsignedInt()) },
                { NumericDataType.F32, streamReader => GetCreateChannelReadingMethod(streamReader.ReadFloat()) },
                { NumericDataType.S64, streamReader => GetCreateChannelReadingMethod(streamReader.ReadLong()) },
                { NumericDataType.U64, streamReader => GetCreateChannelReadingMethod(streamReader.ReadUnsignedLong()) },
                { NumericDataType.F64, streamReader => GetCreateChannelReadingMethod(streamReader.ReadDouble()) }
            };

        private readonly ITelemetryDataDefinition m_telemetryDataDefinition;
        private readonly IChannelsDataSampleOrderCalculator m_sampleOrderCalculator;
        private readonly IChannelReadingFactory m_channelReadingFactory;

        public ChannelsDataBlockFactory(
            ITelemetryDataDefinition telemetryDataDefinition,
            IChannelsDataSampleOrderCalculator channelsDataSampleOrderCalculator,
            IChannelReadingFactory channelReadingFactory)
        {
            m_telemetryDataDefinition = telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));
            m_sampleOrderCalculator = channelsDataSampleOrderCalculator.ThrowIfNull(nameof(channelsDataSampleOrderCalculator));
            m_channelReadingFactory = channelReadingFactory.ThrowIfNull(nameof(channelReadingFactory));
        }

        /// <inheritdoc />
        public DataBlockType DataBlockType => DataBlockType.Channel;

        /// <inheritdoc />
        public DataBlock Create(IStreamReader streamReader, TimeSpan timestamp, CancellationToken cancellationToken)
        {
            streamReader.ThrowIfNull(nameof(streamReader));

            // The header is read in this order, byte id then length, before any sample. An unknown
            // id throws only after both have been consumed.
            var rateTableId = streamReader.ReadByte();
            var numberOfPayloadBytes = streamReader.ReadUnsignedInt();

            if (!m_telemetryDataDefinition.RateTables.TryGetValue(rateTableId, out var rateTable))
            {
                throw new DataBlockReadException($"Rate Table ID {rateTableId} was not found.");
            }

            var rateDefinitions = rateTable.RateDefinitions;
            var channelDataSamples = ReadSamples(numberOfPayloadBytes, timestamp, rateDefinitions, streamReader, cancellationToken);

            return new ChannelsDataBlock(channelDataSamples);
        }

        private List<ChannelDataPoint> ReadSamples(
            uint payloadBytes,
            TimeSpan startTimestamp,
            IReadOnlyList<IRateDefinition> rateDefinitions,
            IStreamReader streamReader,
            CancellationToken cancellationToken)
        {
            var channelDataSamples = new List<ChannelDataPoint>();

            long payloadBytesRead = 0;
            // A zero length returns an empty list without asking the calculator for an order.
            if (payloadBytes == 0)
            {
                return channelDataSamples;
            }

            // we calculate the sample order with no upper limit here. we'll quit the process once we have enough bytes.
            var sampleOrder = m_sampleOrderCalculator.GetSampleOrder(startTimestamp, rateDefinitions, null);

            // The order has no bound, so the loop normally ends through the byte check below. If
            // the sequence ends first, the points read so far are returned.
            foreach (var (timestamp, rateDefinition) in sampleOrder)
            {
                foreach (var channelDefinition in rateDefinition.ChannelDefinitions.Values)
                {
                    // Checked once per channel, so cancellation can stop a block part-way through.
                    cancellationToken.ThrowIfCancellationRequested();

                    if (!m_telemetryDataDefinition.Channels.TryGetValue(channelDefinition.Id, out var channelProperties))
                    {
                        throw new DataBlockReadException($"Channel Definition ID {channelDefinition.Id} was not found.");
                    }

                    // Reads the raw value now and gets back a closure holding it. The next line
                    // supplies the current timestamp and properties.
                    var createReadingMethod = s_dataTypeInfoLookup[channelDefinition.RawDataType](streamReader);
                    var channelReading = createReadingMethod(timestamp, channelProperties, m_channelReadingFactory);
                    channelDataSamples.Add(new ChannelDataPoint(channelReading, rateDefinition.Interval, channelDefinition, channelProperties));

                    payloadBytesRead += channelDefinition.RawDataType.SizeInBytes();
                    // The check follows the read, so any non-zero length yields at least one
                    // point. Example: with a length of 6 and a U16 then a U32 channel, the count
                    // becomes 2, then 6, and two points are returned.
                    if (payloadBytesRead >= payloadBytes)
                    {
                        // we can't pull anymore samples since there are no more bytes to work with.
                        return channelDataSamples;
                    }
                }
            }

            return channelDataSamples;
        }

        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "MSBuild Generated methods do not get checked for null.")]
        private static IChannelReading<T> CreateTypeSpecificChannelReading<T>(
            T sample,
            TimeSpan timestamp,
            IChannelProperties channelProperties,
            IChannelReadingFactory channelReadingFactory)
            where T : struct, IConvertible, IEquatable<T>, IComparable<T>
        {
            // The pattern matches only a calibration whose type argument is exactly T. A null
            // calibration, or one for another numeric type, leaves the raw sample unchanged.
            if (channelProperties.Calibration is INumericCalibrationDefinition<T> numericCalibration)
            {
                sample = numericCalibration.Constrain(sample);
            }

            return channelReadingFactory.Create(sample, timestamp);
        }

        /// <summary>
        /// Captures the sample so the typed value lasts until ReadSamples supplies the timestamp
        /// and properties.
        /// </summary>
        private static CreateChannelReading GetCreateChannelReadingMethod<T>(T sample)
            where T : struct, IConvertible, IEquatable<T>, IComparable<T>
        {
            return (timestamp, channelProperties, channelReadingFactory) =>
                CreateTypeSpecificChannelReading(sample, timestamp, channelProperties, channelReadingFactory);

        }
    }
}
