namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Defines the FourCC codes that identify the type of data held by a value entry.
    /// </summary>
    public enum DataTypeCode : uint {
        /// <summary>
        /// A short string.
        /// </summary>
        ShortString = 1937011315u,

        /// <summary>
        /// A language code.
        /// </summary>
        Language = 1818324583u,

        /// <summary>
        /// A long string.
        /// </summary>
        LongString = 1937011308u,

        /// <summary>
        /// A time of day.
        /// </summary>
        Time = 1953066341u,

        /// <summary>
        /// A date.
        /// </summary>
        Date = 1684108389u,

        /// <summary>
        /// A time zone.
        /// </summary>
        TimeZone = 1953331822u,

        /// <summary>
        /// A UTC epoch timestamp.
        /// </summary>
        UtcEpochTimestamp = 1953723501u,

        /// <summary>
        /// A FourCC value.
        /// </summary>
        FourCc = 1718575971u,

        /// <summary>
        /// A key/value pair.
        /// </summary>
        KeyValuePair = 1802924064u
    }
}
