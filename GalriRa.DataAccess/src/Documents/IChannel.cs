using System;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a channel of sampled data.
    /// </summary>
    public interface IChannel
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the raw data type.
        /// </summary>
        DataType RawDataType { get; }

        /// <summary>
        /// Gets the calibrated data type.
        /// </summary>
        DataType CalibratedDataType { get; }

        /// <summary>
        /// Gets the gain.
        /// </summary>
        double Gain { get; }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        double Offset { get; }

        /// <summary>
        /// Gets the <see cref="DataAccess.ChannelType"/>.
        /// </summary>
        ChannelType ChannelType { get; }

        /// <summary>
        /// Gets the quantity tag.
        /// </summary>
        QuantityTag QuantityTag { get; }

        /// <summary>
        /// Gets the unit tag.
        /// </summary>
        UnitTag UnitTag { get; }

        /// <summary>
        /// Gets the sampling interval.
        /// </summary>
        TimeSpan Interval { get; }

        /// <summary>
        /// Gets the interpolation mode.
        /// </summary>
        InterpolationMode InterpolationMode { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        int Version { get; }
    }
}
