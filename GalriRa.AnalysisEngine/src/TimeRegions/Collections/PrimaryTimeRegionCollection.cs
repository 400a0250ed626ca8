/*
 * Computes the primary time regions of an outing and publishes the current set through
 * ActiveTimeRegions. InitializeAsync builds a calculator with no track, stores its whole-outing
 * result in OutingTimeRegions, then calls UpdateAsync for the requested track. UpdateAsync takes
 * the outing regions for a null track, or a per-track record from a shared cache otherwise. It
 * then publishes the chosen set and maps an earlier selected range onto the closest region of that
 * set. Until InitializeAsync has run, OutingTimeRegions is null, so UpdateAsync with a null track
 * publishes null.
 */
using System;
using GalriRa.AnalysisEngine.Extensions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using Qualefen.Caching;
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions.Collections
{
  public class PrimaryTimeRegionCollection : IPrimaryTimeRegionCollection
  {
    readonly IOutingDataProvider m_outingDataProvider;
    readonly IPrimaryTimeRegionCalculatorFactory m_primaryTimeRegionCalculatorFactory;
    readonly Lazy<IConcurrentWeakReferenceCache<ITrackDefinition, IPrimaryTimeRegionsRecord>> m_trackPrimaryTimeRegionsCache;
    readonly PrimaryTimeRegionsRecordFactory m_primaryTimeRegionsRecordFactory;
    readonly INotifiableValue<ITimeRegionCollection?> m_activeTimeRegions;
    readonly INotifiableValue<bool> m_hasAppliedTrack;
    /// <summary>
    /// Marks that no region ending after the previous range's start has been found yet.
    /// </summary>
    const int s_invalidIndex = -1;

    public PrimaryTimeRegionCollection(
      IOutingDataProvider outingDataProvider,
      IPrimaryTimeRegionCalculatorFactory primaryTimeRegionCalculatorFactory,
      INotifiableValueFactory notifiableValueFactory,
      Lazy<IConcurrentWeakReferenceCache<ITrackDefinition, IPrimaryTimeRegionsRecord>> trackPrimaryTimeRegionsCache,
      PrimaryTimeRegionsRecordFactory primaryTimeRegionsRecordFactory)
    {
      if (notifiableValueFactory is null)
      {
        throw new ArgumentNullException(nameof(notifiableValueFactory));
      }

      m_outingDataProvider = outingDataProvider ?? throw new ArgumentNullException(nameof(outingDataProvider));
      m_primaryTimeRegionCalculatorFactory = primaryTimeRegionCalculatorFactory ?? throw new ArgumentNullException(nameof(primaryTimeRegionCalculatorFactory));
      m_trackPrimaryTimeRegionsCache = trackPrimaryTimeRegionsCache ?? throw new ArgumentNullException(nameof(trackPrimaryTimeRegionsCache));
      m_primaryTimeRegionsRecordFactory = primaryTimeRegionsRecordFactory ?? throw new ArgumentNullException(nameof(primaryTimeRegionsRecordFactory));

      // ActiveTimeRegions starts as null and changes only when UpdateAsync runs.
      m_activeTimeRegions = notifiableValueFactory.Create(initialValue: default(ITimeRegionCollection?));
      m_hasAppliedTrack = notifiableValueFactory.Create(initialValue: false);
    }

    public IReadOnlyNotifiableValue<ITimeRegionCollection?> ActiveTimeRegions => m_activeTimeRegions;

    public ITimeRegionCollection? OutingTimeRegions { get; private set; }

    public async Task InitializeAsync(ITrackDefinition? trackDefinition, CancellationToken cancellationToken = default)
    {
      // Created with no track definition, so the result covers the whole outing and becomes the
      // fallback that UpdateAsync uses for a null track.
      var timeRegionCalculator = await m_primaryTimeRegionCalculatorFactory
        .CreateAsync(
          outingDataProvider: m_outingDataProvider,
          trackDefinition: default,
          cancellationToken: cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      OutingTimeRegions = await timeRegionCalculator
        .CalculateAsync(default, cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);

      // This must come after OutingTimeRegions is set, because a null track reads that property.
      // No previous range is passed, so no best match is computed.
      await UpdateAsync(trackDefinition: trackDefinition, default, cancellationToken)
        .ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<(bool didApply, ITimeRange? timeRange)> UpdateAsync(
      ITrackDefinition? trackDefinition,
      ITimeRange? previousRange = default,
      CancellationToken cancellationToken = default)
    {
      var hasAppliedTrack = false;
      ITimeRange? bestMatch = default;
      ITimeRegionCollection? timeRegions;

      // A null track selects the whole-outing regions and reports didApply as true.
      if (trackDefinition is null)
      {
        timeRegions = OutingTimeRegions;
        hasAppliedTrack = true;
      }
      else
      {
        // Results are cached per track definition. A null result is not stored. The factory
        // captures this call's cancellation token.
        var record = await m_trackPrimaryTimeRegionsCache
          .Value
          .GetOrAddAsync(
            key: trackDefinition,
            factory: async () =>
            {
              var timeRegionCalculator = await m_primaryTimeRegionCalculatorFactory
                .CreateAsync(
                  outingDataProvider: m_outingDataProvider,
                  trackDefinition: trackDefinition,
                  cancellationToken: cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

              var regions = await timeRegionCalculator
                .CalculateAsync(
                  trackDefinition: trackDefinition,
                  cancellationToken: cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

              // TrackApplied comes from the calculator, so a record can report false even though a
              // track definition was given.
              return m_primaryTimeRegionsRecordFactory(
                timeRegions: regions,
                trackApplied: timeRegionCalculator.WillApplyTrackDefinition);
            },
            treatNullValueAsAddition: false)
          .ConfigureAwait(continueOnCapturedContext: false);

        timeRegions = record.TimeRegions;
        hasAppliedTrack = record.TrackApplied;
      }

      // With no regions or no previous range, the returned range stays null.
      if (timeRegions is not null && previousRange is not null)
      {
        bestMatch = TryGetBestMatchTimeRange(
          timeRegions: timeRegions,
          range: previousRange);
      }

      // Set on every call, including when the set is null or unchanged.
      m_activeTimeRegions.Value = timeRegions;

      return (HasAppliedTrack: hasAppliedTrack, NewRange: bestMatch);
    }

    /// <summary>
    /// Takes the first region that ends after range.Start, then compares it only with the next
    /// region. The next region wins unless it reaches range.End and its overlap (range.End minus
    /// its start) is no larger than the first one's. For example, with regions 0–60, 60–120,
    /// 120–180 and range 30–70, the overlaps are 30 and 10, so 0–60 wins. For range 50–100 they are
    /// 10 and 40, so 60–120 wins.
    /// </summary>
    static ITimeRange? TryGetBestMatchTimeRange(ITimeRegionCollection timeRegions, ITimeRange range)
    {
      var idx = s_invalidIndex;
      var duration = TimeSpan.Zero;

      for (int i = 0; i < timeRegions.Count; i++)
      {
        var region = timeRegions[i];

        if (idx != s_invalidIndex)
        {
          if (region.End >= range.End &&
              duration >= range.End - region.Start)
          {
            break;
          }

          idx = i;
          break;
        }

        if (region.End > range.Start)
        {
          idx = i;
          duration = region.End - range.Start;
        }
      }

      // If no region ends after range.Start, the last region is returned, or null for an empty
      // collection.
      return idx != s_invalidIndex
        ? timeRegions[idx]
        : timeRegions.LastOrDefault();
    }
  }
}
