using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.TimeRegions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <summary>
    /// Provides a base class for implementing <see cref="ISecondaryTimeRegionCalculator"/> implementations.
    /// </summary>
    /// <typeparam name="TFactory">The type of factory to provide for creating time regions.</typeparam>
    public abstract class SecondaryTimeRegionCalculatorBase<TFactory> : ISecondaryTimeRegionCalculator where TFactory : class
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecondaryTimeRegionCalculatorBase{TFactory}"/> class.
        /// </summary>
        /// <param name="outingDataProvider">The <see cref="IOutingDataProvider"/> that identifies the outing to work against.</param>
        /// <param name="timeRegionFactory">The <see cref="TFactory"/> to use to create the region instances.</param>
        /// <param name="timeRegionCollectionFactory">The <see cref="TimeRegionCollectionFactory"/> for creating <see cref="ITimeRegionCollection"/> objects.</param>
        /// <param name="logger">The <see cref="ILogger"/> instance to log to.</param>
        protected SecondaryTimeRegionCalculatorBase(IOutingDataProvider outingDataProvider, TFactory timeRegionFactory, TimeRegionCollectionFactory timeRegionCollectionFactory, Lazy<ILogger> logger)
        {
            // The logger is taken as a Lazy, so only the wrapper is null-checked here and the
            // logger itself is created on first use.
            OutingDataProvider = outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            TimeRegionFactory = timeRegionFactory.ThrowIfNull(nameof(timeRegionFactory));
            TimeRegionCollectionFactory = timeRegionCollectionFactory.ThrowIfNull(nameof(timeRegionCollectionFactory));
            Logger = logger.ThrowIfNull(nameof(logger));
        }

        /// <summary>
        /// Gets the <see cref="IOutingDataProvider"/> that identifies the outing to work against.
        /// </summary>
        protected IOutingDataProvider OutingDataProvider { get; }

        /// <summary>
        /// Gets the factory for creating time regions.
        /// </summary>
        protected TFactory TimeRegionFactory { get; }

        /// <summary>
        /// Gets the <see cref="TimeRegionCollectionFactory"/> for creating <see cref="ITimeRegionCollection"/> objects.
        /// </summary>
        protected TimeRegionCollectionFactory TimeRegionCollectionFactory { get; }

        /// <summary>
        /// Gets the <see cref="ILogger"/> to log to.
        /// </summary>
        protected Lazy<ILogger> Logger { get; }

        /// <inheritdoc/>
        public abstract Task<ITimeRegionCollection> CalculateAsync(ITimeRange range, ITrackDefinition? trackDefinition = null, CancellationToken cancellationToken = default);
    }
}
