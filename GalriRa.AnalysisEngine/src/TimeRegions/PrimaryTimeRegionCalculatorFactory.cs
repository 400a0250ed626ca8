using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;
using Qualefen.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.AnalysisEngine.TimeRegions
{
    /// <summary>
    /// Implements the <see cref="IPrimaryTimeRegionCalculatorFactory"/> interface.
    /// </summary>
    /// <remarks>
    /// Implementations must be intimately familiar with the <see cref="OutingTypeTag"/> values they must support.
    /// </remarks>
    public class PrimaryTimeRegionCalculatorFactory : IPrimaryTimeRegionCalculatorFactory
    {
        private readonly LapEventTimeRegionCalculatorFactory m_lapEventTimeRegionCalculatorFactory;
        private readonly CircuitTrackTimeRegionCalculatorFactory m_circuitTrackTimeRegionCalculatorFactory;
        private readonly PointToPointTrackTimeRegionCalculatorFactory m_pointToPointTrackTimeRegionCalculatorFactory;
        private readonly DefaultTimeRegionCalculatorFactory m_defaultTimeRegionCalculatorFactory;
        private readonly Lazy<IGpsVectorChannelDataProviderRepository> m_gpsVectorChannelDataProviderRepository;
        private readonly Lazy<IOutingValidator> m_outingValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryTimeRegionCalculatorFactory"/> class.
        /// </summary>
        /// <param name="lapEventTimeRegionCalculatorFactory">The <see cref="LapEventTimeRegionCalculatorFactory"/> to use to create <see cref="ILapEventTimeRegionCalculator"/>
        /// instances.</param>
        /// <param name="circuitTrackTimeRegionCalculatorFactory">The <see cref="CircuitTrackTimeRegionCalculatorFactory"/> to use to create <see cref="ICircuitTrackTimeRegionCalculator"/>
        /// instances.</param>
        /// <param name="pointToPointTrackTimeRegionCalculatorFactory">The <see cref="PointToPointTrackTimeRegionCalculatorFactory"/> to use to create <see cref="IPointToPointTrackTimeRegionCalculator"/>
        /// instances.</param>
        /// <param name="defaultTimeRegionCalculatorFactory">The <see cref="DefaultTimeRegionCalculatorFactory"/> to use to create <see cref="DefaultTimeRegionCalculator"/>
        /// instances.</param>
        /// <param name="gpsVectorChannelDataProviderRepository">The <see cref="IGpsVectorChannelDataProviderRepository"/> used to find the
        /// <see cref="IGpsVectorChannelDataProvider"/> of an outing.</param>
        /// <param name="outingValidator">The <see cref="IOutingValidator"/> used to check whether a track definition applies to an outing.</param>
        public PrimaryTimeRegionCalculatorFactory(LapEventTimeRegionCalculatorFactory lapEventTimeRegionCalculatorFactory, CircuitTrackTimeRegionCalculatorFactory circuitTrackTimeRegionCalculatorFactory,
            PointToPointTrackTimeRegionCalculatorFactory pointToPointTrackTimeRegionCalculatorFactory, DefaultTimeRegionCalculatorFactory defaultTimeRegionCalculatorFactory,
            Lazy<IGpsVectorChannelDataProviderRepository> gpsVectorChannelDataProviderRepository, Lazy<IOutingValidator> outingValidator)
        {
            m_lapEventTimeRegionCalculatorFactory = lapEventTimeRegionCalculatorFactory.ThrowIfNull(nameof(lapEventTimeRegionCalculatorFactory));
            m_circuitTrackTimeRegionCalculatorFactory = circuitTrackTimeRegionCalculatorFactory.ThrowIfNull(nameof(circuitTrackTimeRegionCalculatorFactory));
            m_pointToPointTrackTimeRegionCalculatorFactory = pointToPointTrackTimeRegionCalculatorFactory.ThrowIfNull(nameof(pointToPointTrackTimeRegionCalculatorFactory));
            m_defaultTimeRegionCalculatorFactory = defaultTimeRegionCalculatorFactory.ThrowIfNull(nameof(defaultTimeRegionCalculatorFactory));
            m_gpsVectorChannelDataProviderRepository = gpsVectorChannelDataProviderRepository.ThrowIfNull(nameof(gpsVectorChannelDataProviderRepository));
            m_outingValidator = outingValidator.ThrowIfNull(nameof(outingValidator));
        }

        /// <inheritdoc/>
        public async Task<ITimeRegionCalculator> CreateAsync(IOutingDataProvider outingDataProvider, ITrackDefinition? trackDefinition, CancellationToken cancellationToken = default)
        {
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));

            // In the future, the creation of these calculator objects may be table driven using an IOutingDataProvider repository
            // and a set of association delegates.
            ITimeRegionCalculator result;
            var outingTypeTag = outingDataProvider.Outing.TypeTag;
            // Drag race is routed to the point-to-point calculator here, even though that
            // calculator's supported types list only auto-cross and rally.
            if (outingTypeTag == Tags.OutingTypeTags.Autocross || outingTypeTag == Tags.OutingTypeTags.DragRace || outingTypeTag == Tags.OutingTypeTags.Rally)
            {
                result = await CreateCalculatorAsync(outingDataProvider, trackDefinition,
                    (o, p) => m_pointToPointTrackTimeRegionCalculatorFactory(o, p),
                    o => m_lapEventTimeRegionCalculatorFactory(o),
                    cancellationToken).ConfigureAwait(false);
            }
            else if (outingTypeTag == Tags.OutingTypeTags.Circuit)
            {
                result = await CreateCalculatorAsync(outingDataProvider, trackDefinition,
                    (o, p) => m_circuitTrackTimeRegionCalculatorFactory(o, p),
                    o => m_lapEventTimeRegionCalculatorFactory(o),
                    cancellationToken).ConfigureAwait(false);
            }
            else
            {
                // Unrecognised outing types never use lap events or track lines.
                result = m_defaultTimeRegionCalculatorFactory(outingDataProvider);
            }

            return result;
        }

        private async Task<ITimeRegionCalculator> CreateCalculatorAsync(IOutingDataProvider outingDataProvider, ITrackDefinition? trackDefinition,
            Func<IOutingDataProvider, IGpsVectorChannelDataProvider, ITimeRegionCalculator> trackFactory, Func<IOutingDataProvider, ITimeRegionCalculator> defaultFactory,
            CancellationToken cancellationToken)
        {
            // Try to find a suitable GpsVectorChannelDataProvider. If none is found, fall back to the default factory
            ITimeRegionCalculator? timeRegionCalculator = null;
            // A track definition is used only if the validator accepts it for this outing.
            // Otherwise, or when no GPS provider is found, the lap-event calculator is used
            // instead.
            if (trackDefinition != null && m_outingValidator.Value.CanApplyTrackDefinitionToOuting(outingDataProvider.Outing, trackDefinition))
            {
                (bool haveGpsVectorChannelDataProvider, IGpsVectorChannelDataProvider? gpsVectorChannelDataProvider) = await m_gpsVectorChannelDataProviderRepository.Value.TryGetAsync(outingDataProvider, cancellationToken).ConfigureAwait(false);

                if (haveGpsVectorChannelDataProvider)
                {
                    // Once TryGetAsync reports success the provider is taken to be non-null.
                    timeRegionCalculator = trackFactory(outingDataProvider, gpsVectorChannelDataProvider!);
                }
            }

            if (timeRegionCalculator == null)
            {
                timeRegionCalculator = defaultFactory(outingDataProvider);
            }

            return timeRegionCalculator;
        }
    }
}
