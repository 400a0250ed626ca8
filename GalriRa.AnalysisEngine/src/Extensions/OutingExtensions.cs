namespace GalriRa.AnalysisEngine.Extensions
{
    using System;
    using GalriRa.DataAccess.Documents;

    /// <summary>
    /// Contains <see cref="IOuting"/> extensions.
    /// </summary>
    public static class OutingExtensions
    {
        /// <summary>
        /// Determines if the <see cref="IOuting"/> contains GPS metrics.
        /// </summary>
        /// <param name="outing">The <see cref="IOuting"/> to check.</param>
        /// <returns><c>True</c> where the <see cref="IOuting"/> contains GPS metrics.</returns>
        public static bool HasGpsMetrics(this IOuting outing)
        {
            // All three points must be present; a partial set counts as no GPS metrics.
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            return outing.MinimumPoint != null && outing.MaximumPoint != null && outing.CenterPoint != null;
        }
    }
}
