namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Contains the FourCC codes of the boxes that make up a recording.
    /// </summary>
    public static class RecordingFourCCs {
        /// <summary>
        /// The sample container box.
        /// </summary>
        public const string Container = "marl";

        /// <summary>
        /// The header box.
        /// </summary>
        public const string Header = "mrlh";

        /// <summary>
        /// The values box.
        /// </summary>
        public const string Values = "mrlv";

        /// <summary>
        /// The dictionary box.
        /// </summary>
        public const string Dictionary = "mrld";
    }
}
