namespace GalriRa.Mp4.v4.Channels {
    /// <summary>
    /// Defines the types of channel reading that can be present.
    /// </summary>
    public enum ChannelReadingType {
        /// <summary>
        /// A predicted reading.
        /// </summary>
        Predicted = 0,

        /// <summary>
        /// A reading relative to the last reading.
        /// </summary>
        Relative = 1,

        /// <summary>
        /// Reserved.
        /// </summary>
        Reserved = 2,

        /// <summary>
        /// An absolute reading.
        /// </summary>
        Absolute = 3
    }
}
