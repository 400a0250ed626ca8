/*
 * Chooses which secondary time-region calculator to build for an outing. Both concrete calculators
 * come from injected factory delegates, while the outing validator and the GPS vector channel
 * repository sit behind Lazy wrappers and are resolved only when CreateAsync reaches them. A
 * track-based calculator is built only when a track definition is given, the validator accepts it
 * for the outing, and GPS vector data can be obtained. Every other path falls back to the
 * corner-radius calculator, so CreateAsync never returns null.
 */
using GalriRa.AnalysisEngine.Extensions;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Geo.Tracks;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <inheritdoc cref="ISecondaryTimeRegionCalculatorFactory" />
    public class SecondaryTimeRegionCalculatorFactory : ISecondaryTimeRegionCalculatorFactory
    {
        #region Constructors and state

        /// <summary>
        /// The two Lazy dependencies are not touched here. A call with no track definition
        /// therefore never resolves either of them, and a validator rejection means the repository
        /// is never resolved.
        /// </summary>
        public SecondaryTimeRegionCalculatorFactory(TrackSecondaryTimeRegionCalculatorFactory trackSecondaryTimeRegionCalculatorFactory,
                                                    CornerRadiusSecondaryTimeRegionCalculatorFactory cornerRadiusSecondaryTimeRegionCalculatorFactory,
                                                    Lazy<IGpsVectorChannelDataProviderRepository> gpsVectorChannelDataProviderRepository,
                                                    Lazy<IOutingValidator> outingValidator)
        {
            m_trackSecondaryTimeRegionCalculatorFactory = trackSecondaryTimeRegionCalculatorFactory ?? throw new ArgumentNullException(nameof(trackSecondaryTimeRegionCalculatorFactory));
            m_cornerRadiusSecondaryTimeRegionCalculatorFactory = cornerRadiusSecondaryTimeRegionCalculatorFactory ?? throw new ArgumentNullException(nameof(cornerRadiusSecondaryTimeRegionCalculatorFactory));
            m_gpsVectorChannelDataProviderRepository = gpsVectorChannelDataProviderRepository ?? throw new ArgumentNullException(nameof(gpsVectorChannelDataProviderRepository));
            m_outingValidator = outingValidator ?? throw new ArgumentNullException(nameof(outingValidator));
        }

        #endregion Constructors and state

        #region Instance methods

        public async Task<ISecondaryTimeRegionCalculator> CreateAsync(IOutingDataProvider outingDataProvider,
                                                                      ITrackDefinition? trackDefinition = default,
                                                                      CancellationToken cancellationToken = default)
        {
            if (outingDataProvider is null)
                throw new ArgumentNullException(nameof(outingDataProvider));

            var calculator = default(ISecondaryTimeRegionCalculator);

            // The null test runs first, so the validator is consulted only when a definition
            // exists. Both checks must pass before any GPS data is requested.
            if (trackDefinition is object && m_outingValidator.Value.CanApplyTrackDefinitionToOuting(outingDataProvider.Outing, trackDefinition))
            {
                var (success, gpsVectorChannelDataProvider) = await m_gpsVectorChannelDataProviderRepository.Value.TryGetAsync(outingDataProvider, cancellationToken)
                                                                                                              .ConfigureAwait(false);
                // The provider is non-null only when success is true. That is why the
                // null-forgiving operator on the next line depends on this check.
                if (success)
                    calculator = m_trackSecondaryTimeRegionCalculatorFactory(outingDataProvider, gpsVectorChannelDataProvider!);
            }

            // The calculator is still null in three cases: no track definition, the validator
            // rejected it, or the repository lookup failed. Each of them gets the corner-radius
            // calculator.
            if (calculator is null)
                calculator = m_cornerRadiusSecondaryTimeRegionCalculatorFactory(outingDataProvider);

            return calculator;
        }

        #endregion Instance methods

        #region Instance fields

        private readonly CornerRadiusSecondaryTimeRegionCalculatorFactory m_cornerRadiusSecondaryTimeRegionCalculatorFactory;
        private readonly Lazy<IGpsVectorChannelDataProviderRepository> m_gpsVectorChannelDataProviderRepository;
        private readonly Lazy<IOutingValidator> m_outingValidator;
        private readonly TrackSecondaryTimeRegionCalculatorFactory m_trackSecondaryTimeRegionCalculatorFactory;

        #endregion Instance fields
    }
}
