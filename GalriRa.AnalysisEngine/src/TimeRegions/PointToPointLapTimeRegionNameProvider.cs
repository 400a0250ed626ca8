/*
 * Assigns display names, in order, to the regions of a time-region collection. NameRegions pairs
 * each region with the next name from a lazily generated sequence. A collection of one region gets
 * the outing name. Otherwise Lap regions are numbered in sequence and OutLap regions are named by
 * where they sit in the collection.
 */
using Qualefen.TimeRegions;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <summary>
    /// Generates names for time regions based on telemetry/point-to-point type semantics.
    /// </summary>
    public class PointToPointLapTimeRegionNameProvider : IPointToPointLapTimeRegionNameProvider
    {
        private readonly ILogger m_logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointToPointLapTimeRegionNameProvider"/> class.
        /// </summary>
        /// <param name="logger">The <see cref="ILogger"/> instance to use to log events.</param>
        public PointToPointLapTimeRegionNameProvider(ILogger logger)
        {
            m_logger = logger.ThrowIfNull(nameof(logger));
        }

        /// <inheritdoc/>
        public void NameRegions(ITimeRegionCollection timeRegions)
        {
            timeRegions.ThrowIfNull(nameof(timeRegions));

            // Zip draws names lazily while it walks the regions, so an empty collection produces
            // no names and nothing is assigned.
            foreach((ITimeRegion region, string name) in timeRegions.Zip(GenerateRegionNames(timeRegions), (region, name) => (region, name)))
            {
                region.DisplayName = name;
            }
        }

        private IEnumerable<string> GenerateRegionNames(ITimeRegionCollection timeRegions)
        {
            var regionCount = timeRegions.Count;
            // A lone region spans the whole outing, so it takes the outing name whatever its type.
            if (regionCount == 1)
            {
                yield return Resources.TimeRegionName_Outing;
                yield break;
            }

            // Lap and return-lap numbers count separately. For example, OutLap, Lap, OutLap, Lap,
            // OutLap is named out lap, lap 1, return lap 1, lap 2, in lap.
            var lapNumber = 1;
            var returnLapNumber = 1;
            var lastIndex = regionCount - 1;
            for (var i = 0; i < regionCount; i++)
            {
                switch (timeRegions[i].Type)
                {
                    case TimeRegionType.Lap:
                        yield return string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.TimeRegionName_Lap, lapNumber++);
                        break;

                    case TimeRegionType.OutLap:
                        // The region's position picks the OutLap name: middle regions are numbered
                        // return laps, the last is the in lap and the first is the out lap.
                        if (i > 0 && i < lastIndex)
                        {
                            yield return string.Format(CultureInfo.CurrentCulture, "{0} {1}", Resources.TimeRegionName_ReturnLap, returnLapNumber++);
                        }
                        else if (i == lastIndex)
                        {
                            yield return Resources.TimeRegionName_InLap;
                        }
                        else
                        {
                            yield return Resources.TimeRegionName_OutLap;
                        }
                        break;

                    case TimeRegionType.Normal:      // Fall-through
                    case TimeRegionType.User:        // Fall-through
                    default:
                        // Regions of any other type log a warning and yield no name.
                        m_logger.Log(LogSeverity.Warning, string.Format("An erroneous {0} was skipped, not of type {1} or {2}.", nameof(ITimeRegion), TimeRegionType.Lap, TimeRegionType.OutLap), nameof(GenerateRegionNames));
                        break;
                }
            }
        }
    }
}
