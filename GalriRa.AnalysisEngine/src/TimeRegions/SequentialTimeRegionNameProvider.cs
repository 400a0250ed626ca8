/*
 * Names regions by position alone, ignoring their types. A collection with exactly one region gets
 * the outing name resource. Otherwise each region gets the region name resource followed by a
 * space and its zero-based index.
 */
using Qualefen.TimeRegions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ISequentialTimeRegionNameProvider" />
    [ExcludeFromCodeCoverage]
    public class SequentialTimeRegionNameProvider : ISequentialTimeRegionNameProvider
    {
        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SequentialTimeRegionNameProvider"/> class.
        /// </summary>
        [Obsolete("This class should be instantiated via AutoFac.")]
        public SequentialTimeRegionNameProvider()
        {
        }

        #endregion Constructors and destructor

        #region Instance methods

        /// <inheritdoc/>
        public void NameRegions(ITimeRegionCollection timeRegions)
        {
            if (timeRegions is null)
                throw new ArgumentNullException(nameof(timeRegions));

            // GenerateRegionNames is called before Zip enumerates anything. An empty collection
            // therefore throws here, before any region is touched.
            foreach (var (region, name) in timeRegions.Zip(GenerateRegionNames(timeRegions.Count), (region, name) => (region, name)))
            {
                region.DisplayName = name;
            }
        }
        #endregion Instance methods

        #region Private static methods

        private static IEnumerable<string> GenerateRegionNames(int regionCount)
        {
            // This check sits outside the iterator, so it runs as soon as the method is called
            // rather than being deferred until the first MoveNext.
            if (regionCount < 1)
                throw new ArgumentOutOfRangeException(nameof(regionCount), "There must be at least one region.");

            return GenerateNames();

            IEnumerable<string> GenerateNames()
            {
                if (regionCount == 1)
                {
                    yield return Resources.TimeRegionName_Outing;
                    yield break;
                }

                // For three regions this yields "<Region> 0", "<Region> 1" and "<Region> 2", where
                // <Region> is the resource text.
                for (var i = 0; i < regionCount; i++)
                {
                    yield return $"{Resources.TimeRegionName_Region} {i}";
                }
            }
        }

        #endregion Private static methods
    }
}
