/*
 * Immutable description of a data channel: raw and calibrated data types, gain and offset, channel
 * type, unit, sampling interval and interpolation mode. It also carries a version that defaults to
 * CurrentVersion. Only the tag is validated; the other values are stored as given.
 */
namespace GalriRa.DataAccess.Documents
{
    using System;

    using GalriRa.Tags.Schema;

    using Qualefen.Data;
    using Qualefen.Extensions;

    public class Channel : IChannel
    {
        public const int CurrentVersion = 1;

        public Channel(
            string tag,
            DataType rawDataType,
            DataType calibratedDataType,
            double gain,
            double offset,
            ChannelType channelType,
            UnitTag unitTag,
            TimeSpan interval,
            InterpolationMode interpolationMode,
            int version = CurrentVersion)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            RawDataType = rawDataType;
            CalibratedDataType = calibratedDataType;
            // Gain and offset are only stored; nothing here applies them to raw values.
            Gain = gain;
            Offset = offset;
            ChannelType = channelType;
            UnitTag = unitTag;
            Interval = interval;
            InterpolationMode = interpolationMode;
            Version = version;

            // QuantityTag is built from UnitTag here and has no other setter, so the two cannot be
            // given independently.
            QuantityTag = new QuantityTag(UnitTag);
        }

        public string Tag { get; }

        public DataType RawDataType { get; }

        public DataType CalibratedDataType { get; }

        public double Gain { get; }

        public double Offset { get; }

        public ChannelType ChannelType { get; }

        public QuantityTag QuantityTag { get; }

        public UnitTag UnitTag { get; }

        public TimeSpan Interval { get; }

        public InterpolationMode InterpolationMode { get; }

        public int Version { get; }
    }
}
