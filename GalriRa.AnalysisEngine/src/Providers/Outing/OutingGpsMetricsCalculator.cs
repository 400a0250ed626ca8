/*
 * Computes an outing's GPS bounding box and center point once and saves them on the outing.
 * TryCalculateAndPersistAsync returns early when the outing already has metrics. Otherwise, under
 * a semaphore, each instance makes a single attempt: it gets the GPS vector provider for the
 * outing, scans every value for min and max latitude and longitude, and sets CenterPoint,
 * MinimumPoint and MaximumPoint before updating the repository, unless an axis found no usable
 * value. The result is whether the outing has metrics afterward, so after a failed attempt every
 * later call returns false without retrying.
 */
namespace GalriRa.AnalysisEngine.Providers.Outing
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using GalriRa.AnalysisEngine.Extensions;
    using GalriRa.AnalysisEngine.Providers.Channels;
    using GalriRa.DataAccess;
    using GalriRa.DataAccess.Documents;
    using GalriRa.DataAccess.InternalDocuments;
    using Outing = GalriRa.DataAccess.InternalDocuments.Outing;
    using GalriRa.Geo.Geodetics;
    using GalriRa.Tags;
    using Qualefen;
    using Qualefen.Data;

    /// <inheritdoc />
    public class OutingGpsMetricsCalculator : IOutingGpsMetricsCalculator
    {
        private readonly IOutingDataProvider m_outingDataProvider;
        private readonly Lazy<ILocalRepository<IOuting, Outing>> m_outingRepository;
        private readonly GpsPointWithoutAltitudeFactory m_gpsPointFactory;
        private readonly Lazy<IGpsVectorChannelDataProviderRepository> m_gpsVectorChannelDataProviderRepository;
        /// <summary>
        /// Serialises attempts, so a concurrent caller waits for the first attempt and then reads
        /// its outcome instead of starting a second scan.
        /// </summary>
        private readonly Qualefen.Threading.ISemaphoreSlim m_semaphore;
        /// <summary>
        /// Set before the work starts, so an attempt that fails or throws is still never repeated
        /// by this instance.
        /// </summary>
        private bool m_hasAttemptedCalculation;

        /// <summary>
        /// A class responsible for calculating the outing's GPS-based properties; center point, min/max GPS bounds, etc.
        /// </summary>
        /// <param name="outingDataProvider">The data provider for the outing.</param>
        /// <param name="outingRepository">A repository for accessing and updating the outing.</param>
        /// <param name="gpsPointFactory">A factory for creating GPS point instances (without altitude).</param>
        /// <param name="semaphoreFactory">A factory delegate for creating <see cref="Qualefen.Threading.ISemaphoreSlim"/> instances.</param>
        /// <param name="gpsVectorChannelDataProviderRepository">A repository of <see cref="IGpsVectorChannelDataProvider"/> objects.</param>
        /// <exception cref="ArgumentNullException">An argument is <c>null</c>.</exception>
        public OutingGpsMetricsCalculator(
            IOutingDataProvider outingDataProvider,
            Lazy<ILocalRepository<IOuting, Outing>> outingRepository,
            GpsPointWithoutAltitudeFactory gpsPointFactory,
            Func<Qualefen.Threading.ISemaphoreSlim> semaphoreFactory,
            Lazy<IGpsVectorChannelDataProviderRepository> gpsVectorChannelDataProviderRepository)
        {
            if (semaphoreFactory is null)
            {
                throw new ArgumentNullException(nameof(semaphoreFactory));
            }

            m_outingDataProvider = outingDataProvider ?? throw new ArgumentNullException(nameof(outingDataProvider));
            m_outingRepository = outingRepository ?? throw new ArgumentNullException(nameof(outingRepository));
            m_gpsPointFactory = gpsPointFactory ?? throw new ArgumentNullException(nameof(gpsPointFactory));
            m_gpsVectorChannelDataProviderRepository = gpsVectorChannelDataProviderRepository ?? throw new ArgumentNullException(nameof(gpsVectorChannelDataProviderRepository));
            // Each calculator gets its own semaphore from the factory.
            m_semaphore = semaphoreFactory();
        }

        /// <inheritdoc />
        public async Task<bool> TryCalculateAndPersistAsync(CancellationToken cancellationToken = default)
        {
            IOuting outing = m_outingDataProvider.Outing;
            // Fast path without the semaphore; after the lock the same check on the outing decides
            // the return value.
            if (outing.HasGpsMetrics())
            {
                return true;
            }

            using (await m_semaphore.EnterAsync(cancellationToken).ConfigureAwait(false))
            {
                if (!m_hasAttemptedCalculation)
                {
                    m_hasAttemptedCalculation = true;

                    (var success, IGpsVectorChannelDataProvider gpsVectorChannelDataProvider) = await m_gpsVectorChannelDataProviderRepository.Value.TryGetAsync(m_outingDataProvider, cancellationToken).ConfigureAwait(false);
                    // Needs a provider, a non-null value stream and at least one item; the stream
                    // is checked for items first and then enumerated in full by the loop below.
                    if (success && gpsVectorChannelDataProvider.GetOutingValuesAsync(cancellationToken) is var data
                        && data is not null
                        && await data.AnyAsync(cancellationToken).ConfigureAwait(false))
                    {
                        // Seeds are the opposite extremes, so the first real value replaces both;
                        // a seed that survives the loop means every value on that axis was NaN.
                        var minLatitude = double.MaxValue;
                        var maxLatitude = double.MinValue;
                        var minLongitude = double.MaxValue;
                        var maxLongitude = double.MinValue;

                        // Iterate through all of the data
                        await foreach ((_, IVectorMeasurement vectorMeasurement) in data.WithCancellation(cancellationToken).ConfigureAwait(false))
                        {
                            UpdateMinimumAndMaximum(vectorMeasurement, ChannelTags.GpsLatitude.Value, ref minLatitude, ref maxLatitude);
                            UpdateMinimumAndMaximum(vectorMeasurement, ChannelTags.GpsLongitude.Value, ref minLongitude, ref maxLongitude);
                        }

                        // If we have good values for all of the measurements, calculate the center point and create the points
                        if (minLatitude != double.MaxValue
                            && maxLatitude != double.MinValue
                            && minLongitude != double.MaxValue
                            && maxLongitude != double.MinValue)
                        {
                            // The center is the midpoint of the bounds, not the mean of the
                            // samples. Example: latitudes from 47.0 to 47.2 give 47.1.
                            var latitudeCenter = CalculateCenter(minLatitude, maxLatitude);
                            var longitudeCenter = CalculateCenter(minLongitude, maxLongitude);
                            // Points use the provider's unit tags, so values stay in the channel's
                            // own units; MinimumPoint and MaximumPoint are opposite corners of the
                            // bounding box.
                            outing.CenterPoint = this.CreatePoint(latitudeCenter, longitudeCenter, gpsVectorChannelDataProvider);
                            outing.MinimumPoint = this.CreatePoint(minLatitude, minLongitude, gpsVectorChannelDataProvider);
                            outing.MaximumPoint = this.CreatePoint(maxLatitude, maxLongitude, gpsVectorChannelDataProvider);
                            m_outingRepository.Value.Update(outing, true);
                        }
                    }
                }
            }

            // Reflects the outing itself, so it is also true when another path already stored
            // metrics.
            return outing.HasGpsMetrics();
        }

        private IGpsPoint CreatePoint(double latitude, double longitude, IGpsVectorChannelDataProvider gpsVectorChannelDataProvider)
        {
            return m_gpsPointFactory(latitude, gpsVectorChannelDataProvider.LatitudeUnitTag, longitude, gpsVectorChannelDataProvider.LongitudeUnitTag);
        }

        private static void UpdateMinimumAndMaximum(IVectorMeasurement vectorMeasurement, string tag, ref double minimum, ref double maximum)
        {
            // NaN samples are skipped because Math.Min and Math.Max would return NaN and lock the
            // bound at NaN for the rest of the scan.
            double value = vectorMeasurement[tag].AsDouble();
            if (!double.IsNaN(value))
            {
                minimum = System.Math.Min(minimum, value);
                maximum = System.Math.Max(maximum, value);
            }
        }

        private static double CalculateCenter(double minimum, double maximum)
        {
            return (minimum + maximum) / 2.0d;
        }
    }
}
