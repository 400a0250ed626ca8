using System;

namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines the flags that can be applied to a channel definition.
    /// </summary>
    [Flags]
    public enum ChannelFlags : uint {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates that the channel is visible by default.
        /// </summary>
        VisibleByDefault = 1 << 0,

        /// <summary>
        /// Indicates that the channel supports use of a linear conversion.
        /// </summary>
        LinearConversion = 1 << 1,

        /// <summary>
        /// Indicates that the channel supports interpolation.
        /// </summary>
        InterpolationPermitted = 1 << 2
    }
}
