/*
 * Abstract base for time-region calculators. It holds the dependencies that derived calculators
 * share: the outing data provider, a region name provider, factories for single regions and
 * collections, and a logger. Its constructor rejects null for each of these. Derived classes can
 * also pass a list of allowed outing type tags, and the constructor throws NotSupportedException
 * when the outing's tag is not in that list. The region computation itself is left to the abstract
 * CalculateAsync.
 */
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    public abstract class TimeRegionCalculatorBase : ITimeRegionCalculator
    {
        #region Instance methods

        /// <summary>
        /// This is set once from the derived constructor's argument and is never changed
        /// afterwards.
        /// </summary>
        public bool WillApplyTrackDefinition { get; }

        /// <inheritdoc cref="ITimeRegionCalculator.CalculateAsync(ITrackDefinition, CancellationToken)"/>
        public abstract Task<ITimeRegionCollection> CalculateAsync(ITrackDefinition? trackDefinition = default,
                                                                   CancellationToken cancellationToken = default);

        #endregion Instance methods

        #region Constructors

        protected TimeRegionCalculatorBase([ValidatedNotNull] IOutingDataProvider outingDataProvider,
                                           [ValidatedNotNull] ITimeRegionNameProvider timeRegionNameProvider,
                                           [ValidatedNotNull] TimeRegionFactory timeRegionFactory,
                                           [ValidatedNotNull] TimeRegionCollectionFactory timeRegionCollectionFactory,
                                           [ValidatedNotNull] ILogger logger,
                                           bool willApplyTrackDefinition,
                                           IReadOnlyList<OutingTypeTag>? outingTypeTags = default)
        {
            OutingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));

            // A null tag list means any outing type is accepted. The outing provider is
            // null-checked on the line above, before its Outing is read here.
            if (outingTypeTags is object && !outingTypeTags.Contains(outingDataProvider.Outing.TypeTag))
                throw new NotSupportedException($"The underlying {nameof(IOuting)}'s {nameof(IOuting.TypeTag)} must be in '{string.Join(", ", outingTypeTags)}'.");

            TimeRegionNameProvider = timeRegionNameProvider.ThrowIfNull(nameof(timeRegionNameProvider));
            TimeRegionFactory = timeRegionFactory.ThrowIfNull(nameof(timeRegionFactory));
            TimeRegionCollectionFactory = timeRegionCollectionFactory.ThrowIfNull(nameof(timeRegionCollectionFactory));
            Logger = logger.ThrowIfNull(nameof(logger));
            WillApplyTrackDefinition = willApplyTrackDefinition;
        }
        #endregion Constructors

        #region Static properties and fields

        /// <summary>
        /// The smallest TimeSpan step, available to derived classes, for example to start a region
        /// one tick after the previous region's end.
        /// </summary>
        protected static TimeSpan OneTick { get; } = TimeSpan.FromTicks(1L);

        #endregion Static properties and fields

        #region Instance properties and fields

        protected IOutingDataProvider OutingDataProvider { get; }
        protected ITimeRegionNameProvider TimeRegionNameProvider { get; }
        protected TimeRegionFactory TimeRegionFactory { get; }
        protected TimeRegionCollectionFactory TimeRegionCollectionFactory { get; }
        protected ILogger Logger { get; }
        #endregion Instance properties and fields
    }
}
