using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data
{
    /// <summary>
    ///     Consolidated configuration for using a specific data channel.
    /// </summary>
    public interface IChannelDataConfiguration
    {
        /// <summary>
        ///     Fully qualified tag - what data is being fetched?
        /// </summary>
        string ChannelTag { get; }

        /// <summary>
        ///     Display name - in the context of driving this channel
        /// </summary>
        string Name { get; }

        /// <summary>
        ///     Sampling interval - how often does a new value become available
        /// </summary>
        TimeSpan Interval { get; }

        /// <summary>
        ///     Interpolation mode - Is it changing slowly between samples, or only changing at the sample points?
        /// </summary>
        InterpolationMode InterpolationMode { get; }

        /// <summary>
        ///     How is the data encoded on the unit end?
        /// </summary>
        UnitTag UnitTag { get; }

        /// <summary>
        ///     How do we want to use this data in the client end?
        /// </summary>
        UnitTag ConvertedUnitTag { get; }

        /// <summary>
        ///     Return true if the unit used internally happens to not be the SI format used - at least not for this quantity.
        /// </summary>
        bool RequiresConversion { get; }
    }
}
