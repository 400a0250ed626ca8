namespace GalriRa.Mp4.Outings
{
    /// <summary>
    /// Named values for the allowed number of intervals of
    /// <see cref="IReadingAtTimestampRepository.TryGetExactOrNearestCalibratedValue"/>.
    /// </summary>
    public static class TimeStampSearchMode
    {
        /// <summary>
        /// No whole interval of distance is allowed: only the reading at the timestamp (or less than
        /// one interval from it) is taken.
        /// </summary>
        public const int Exact = 0;
    }
}
