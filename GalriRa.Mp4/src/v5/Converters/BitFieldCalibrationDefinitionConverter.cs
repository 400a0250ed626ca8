/*
 * Turns a channel's properties into a pair of records: a plain channel and a bit-field channel.
 * The plain channel is built with unity gain, zero offset and sample-and-hold interpolation, and
 * the bit-field channel holds each field converted through the injected bit-field converter. The
 * channel's sampling interval is looked up by its id across the rate tables of the telemetry
 * definition. If the calibration is not a bit-field definition, or no rate table gives the channel
 * an interval, a warning is logged and a shared bundle with both members null is returned instead
 * of throwing.
 */
using System;
using System.Linq;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Extensions;
using GalriRa.Tags.Schema;
using GalriRa.DataAccess;
using GalriRa.Mp4.v5.Data;
using GalriRa.Tags;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters
{
	public class BitFieldCalibrationDefinitionConverter : IBitFieldCalibrationDefinitionConverter
	{
		private readonly BitFieldChannelFactory m_bitFieldChannelFactory;
		private readonly IBitFieldConverter m_bitFieldConverter;
		private readonly Lazy<ILogger> m_logger;
		private readonly ChannelFactory m_channelFactory;

		public BitFieldCalibrationDefinitionConverter(
			BitFieldChannelFactory bitFieldChannelFactory,
			ChannelFactory channelFactory,
			IBitFieldConverter bitFieldConverter,
			Lazy<ILogger> logger)
		{
			m_bitFieldChannelFactory = bitFieldChannelFactory.ThrowIfNull(nameof(bitFieldChannelFactory));
			m_channelFactory = channelFactory.ThrowIfNull(nameof(channelFactory));
			m_bitFieldConverter = bitFieldConverter.ThrowIfNull(nameof(bitFieldConverter));
			m_logger = logger.ThrowIfNull(nameof(logger));
		}

		//Nothing to convert.
		private const double s_gain = 1.0;
		private const double s_offset = 0.0;

		//Hard codes as none since we don't need any interpolation for the underlying channel.
		private readonly UnitTag s_unitTag = UnitTags.None;

		/// <summary>
		/// Every failure path returns this same instance, so callers must treat a bundle whose
		/// Channel and BitFieldChannel are null as "not converted".
		/// </summary>
		private static readonly ChannelBundle s_emptyChannelBundle = new ChannelBundle(Channel: null, BitFieldChannel: null);

		public ChannelBundle Convert(IChannelProperties channelProperties, ITelemetryDataDefinition telemetryDataDefinition)
		{
			channelProperties.ThrowIfNull(nameof(channelProperties));
			telemetryDataDefinition.ThrowIfNull(nameof(telemetryDataDefinition));

			if (!(channelProperties.Calibration is IBitFieldCalibrationDefinition bitFieldDefinition))
			{
				m_logger.Value.Log(LogSeverity.Warning, $"{nameof(channelProperties)} was not the expected type: {typeof(IBitFieldCalibrationDefinition)}");
				return s_emptyChannelBundle;
			}

			// Tables are searched in enumeration order and the first one listing the id wins. Each
			// miss resets interval to zero, so after the loop it is non-zero only if some table
			// matched.
			var interval = TimeSpan.Zero;
			foreach (var rateTable in telemetryDataDefinition.RateTables.Values)
			{
				if (rateTable.ChannelIntervals.TryGetValue(channelProperties.Id, out interval))
					break;
			}
			// A channel that is listed with a zero interval is rejected exactly like one that is
			// not listed at all.
			if (interval == TimeSpan.Zero)
			{
				m_logger.Value.Log(LogSeverity.Warning, $"Channel property: {channelProperties.Id}, had no corresponding interval in the rate tables.");
				return s_emptyChannelBundle;
			}

			// Gain 1 and offset 0 make the calibrated value equal the raw value, e.g. raw 5 stays
			// 5.
			var channel = m_channelFactory.Invoke(
				tag: channelProperties.Tag,
				rawDataType: bitFieldDefinition.RawDataType.ToDataType(),
				calibratedDataType: bitFieldDefinition.CalibratedDataType.ToDataType(),
				gain: s_gain,
				offset: s_offset,
				channelType: ChannelType.BitField,
				unitTag: s_unitTag,
				interval: interval,
				interpolationMode: InterpolationMode.SampleAndHold,
				version: 1);

			// Fields are tagged under the channel tag. With the BitFieldConverter shown here, a
			// field whose default entry type has no registered converter becomes a null item in
			// this list.
			var bitFieldChannel = m_bitFieldChannelFactory.Invoke(
				tag: channelProperties.Tag,
				rawDataType: bitFieldDefinition.RawDataType.ToDataType(),
				bitFields: bitFieldDefinition.BitFields.Select(bitField => m_bitFieldConverter.Convert(channelProperties.Tag, bitField)).ToList());

			return new ChannelBundle()
			{
				Channel = channel,
				BitFieldChannel = bitFieldChannel
			};
		}
	}
}
