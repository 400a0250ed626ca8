namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Defines the FourCC codes of the properties stored in a recording.
    /// </summary>
    public enum RecordingPropertyValue : uint {
        /// <summary>
        /// The name of the car.
        /// </summary>
        CarName = 1768169504u,

        /// <summary>
        /// The UTC time.
        /// </summary>
        UtcTime = 1953066341u,

        /// <summary>
        /// The UTC date.
        /// </summary>
        UtcDate = 1684108389u,

        /// <summary>
        /// The UTC timestamp.
        /// </summary>
        UtcTimestamp = 1953723501u,

        /// <summary>
        /// The local time.
        /// </summary>
        LocalTime = 1819568493u,

        /// <summary>
        /// The local date.
        /// </summary>
        LocalDate = 1818517876u,

        /// <summary>
        /// The time zone.
        /// </summary>
        TimeZone = 2054123109u,

        /// <summary>
        /// The software version.
        /// </summary>
        SoftwareVersion = 1937208947u,

        /// <summary>
        /// The language.
        /// </summary>
        Language = 1818324583u,

        /// <summary>
        /// The country code.
        /// </summary>
        CountryCode = 1668183154u,

        /// <summary>
        /// The FourCC of the unit scheme.
        /// </summary>
        UnitSchemeFourCc = 1970170228u,

        /// <summary>
        /// The fastest lap.
        /// </summary>
        FastestLap = 1718378864u
    }
}
