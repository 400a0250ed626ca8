namespace GalriRa.AnalysisEngine.Extensions
{
    using GalriRa.AnalysisEngine.Providers.Outing;
    using GalriRa.DataAccess.Documents;
    using Qualefen.Data;

    /// <summary>
    /// Contains extensions for <see cref="IOutingDataSpan"/>.
    /// </summary>
    public static class OutingDataSpanExtensions
    {
        /// <summary>
        /// Performs a deep comparison of source and target
        /// <see cref="IOutingDataSpan"/>.
        /// </summary>
        /// <param name="outingDataSpan">The source.</param>
        /// <param name="other">The target.</param>
        /// <returns>TRUE if they belong to the same region; FALSE otherwise.</returns>
        public static bool IsSameRegion(this IOutingDataSpan outingDataSpan, IOutingDataSpan other)
        {
            // A null on either side counts as a different region instead of throwing.
            if (outingDataSpan is null || other is null)
            {
                return false;
            }

            // Reading Value requires both spans to have a range; matching needs identical start
            // and end, not just overlap.
            ITimeRange sourceRange = outingDataSpan.Range.Value;
            ITimeRange targetRange = other.Range.Value;

            // Equal times alone are not enough; the source span must also contain the other span's
            // outing.
            return sourceRange.Start == targetRange.Start
                && sourceRange.End == targetRange.End
                && outingDataSpan.ContainsOuting(other.OutingDataProvider.Outing);
        }
    }
}
