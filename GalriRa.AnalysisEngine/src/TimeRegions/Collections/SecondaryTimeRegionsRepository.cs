/*
 * Returns the time regions within a range, optionally for a track definition, and caches each
 * result. The key is a record built from that range and track, so calls with an equal range and
 * the same track object share one entry. On a miss, a calculator is created for the outing and
 * track and run over the range. A null result is not stored.
 */
using System;
using GalriRa.AnalysisEngine.Extensions;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections
{
  public class SecondaryTimeRegionsRepository : ISecondaryTimeRegionsRepository
  {
    readonly IOutingDataProvider m_outingDataProvider;
    readonly SecondaryTimeRegionRecordFactory m_secondaryTimeRegionRecordFactory;
    /// <summary>
    /// The cache instance is only created when GetAsync first reads Value.
    /// </summary>
    readonly Lazy<IConcurrentWeakReferenceCache<ISecondaryTimeRegionRecord, ITimeRegionCollection>> m_secondaryTimeRegionsCache;
    readonly ISecondaryTimeRegionCalculatorFactory m_secondaryTimeRegionCalculatorFactory;

    public SecondaryTimeRegionsRepository(
      IOutingDataProvider outingDataProvider,
      ISecondaryTimeRegionCalculatorFactory secondaryTimeRegionCalculatorFactory,
      SecondaryTimeRegionRecordFactory secondaryTimeRegionRecordFactory,
      Lazy<IConcurrentWeakReferenceCache<ISecondaryTimeRegionRecord, ITimeRegionCollection>> secondaryTimeRegionsCache)
    {
      m_outingDataProvider = outingDataProvider ?? throw new ArgumentNullException(nameof(outingDataProvider));
      m_secondaryTimeRegionRecordFactory = secondaryTimeRegionRecordFactory ?? throw new ArgumentNullException(nameof(secondaryTimeRegionRecordFactory));
      m_secondaryTimeRegionsCache = secondaryTimeRegionsCache ?? throw new ArgumentNullException(nameof(secondaryTimeRegionsCache));
      m_secondaryTimeRegionCalculatorFactory = secondaryTimeRegionCalculatorFactory ?? throw new ArgumentNullException(nameof(secondaryTimeRegionCalculatorFactory));
    }

    public async ValueTask<ITimeRegionCollection> GetAsync(
      ITimeRange range,
      ITrackDefinition? trackDefinition,
      CancellationToken cancellationToken = default)
    {
      // Checked before the key is built, because the record needs a non-null range.
      if (range is null)
      {
        throw new ArgumentNullException(nameof(range));
      }

      // The key combines the range with the track object's identity, not its contents.
      var record = m_secondaryTimeRegionRecordFactory(timeRange: range, trackDefinition: trackDefinition);

      var regions = await m_secondaryTimeRegionsCache
        .Value
        .GetOrAddAsync(
          key: record,
          factory: async () =>
          {
            var secondaryTimeRegionCalculator = await m_secondaryTimeRegionCalculatorFactory
              .CreateAsync(
                outingDataProvider: m_outingDataProvider,
                trackDefinition: trackDefinition,
                cancellationToken: cancellationToken)
              .ConfigureAwait(continueOnCapturedContext: false);

            var timeRegions = await secondaryTimeRegionCalculator
              .CalculateAsync(
                range: range,
                trackDefinition: trackDefinition,
                cancellationToken: cancellationToken)
              .ConfigureAwait(continueOnCapturedContext: false);

            return timeRegions;
          },
          treatNullValueAsAddition: false)
        .ConfigureAwait(continueOnCapturedContext: false);

      return regions;
    }
  }
}
