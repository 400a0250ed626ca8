/*
 * Gives the single region of a default time region collection the outing display name from
 * resources.
 */
using Qualefen.Extensions;
using Qualefen.TimeRegions;
using System;
using System.Linq;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    public class DefaultTimeRegionNameProvider : IDefaultTimeRegionNameProvider
    {
        public void NameRegions(ITimeRegionCollection timeRegions)
        {
            if (timeRegions == null)
            {
                throw new ArgumentNullException(nameof(timeRegions));
            }

            // More than one region throws, while an empty collection passes through with nothing
            // named.
            if (timeRegions.Count > 1)
            {
                throw new NotSupportedException($"The {nameof(IDefaultTimeRegionNameProvider)} should only take an {nameof(ITimeRegionCollection)} with 1 element.");
            }

            if (timeRegions.Any())
            {
                timeRegions[0].DisplayName = Resources.TimeRegionName_Outing;
            }
        }
    }
}
