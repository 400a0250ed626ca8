/*
 * Gets the primary time regions of an outing through a concurrent cache, keyed by the outing id
 * together with its current track id. The factory lambda passed to the cache resolves the assigned
 * track, if there is one. It then builds an outing data provider with the shared track-mode
 * analysis provider, initializes it and returns its primary time regions. It throws
 * PrimaryTimeRegionCalculationException when the track is missing or cannot be applied.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Qualefen.TimeRegions;
using GalriRa.DataAccess.Documents;
using Qualefen.Extensions;
using static Qualefen.Extensions.ThrowHelper;
using GalriRa.Persistence;
using GalriRa.Apps.Services.Collections;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Geo.Tracks;
using System.Threading.Tasks;
using System.Threading;
using GalriRa.DataAccess.InternalDocuments;

namespace GalriRa.Apps.TimeRegions
{
    /// <summary>
    /// Defines a type that can generate primary time regions from a <see cref="IOuting"/>.
    /// </summary>
    public class PrimaryTimeRegionCalculator : IPrimaryTimeRegionCalculator
    {
        private readonly OutingDataProviderFactory m_outingDataProviderFactory;
        private readonly Qualefen.Caching.IConcurrentWeakReferenceCache<OutingTrackRecord, ITimeRegionCollection> m_primaryTimeRegionsCache;
        private readonly IManagedTrackCollection m_managedTrackCollection;
        private readonly IAnalysisDataProvider m_analysisDataProvider;

        /// <summary>
        /// Initializes an instance (constructor).
        /// </summary>
        public PrimaryTimeRegionCalculator(AnalysisDataProviderFactory analysisDataProviderFactory, OutingDataProviderFactory outingDataProviderFactory, Qualefen.Caching.IConcurrentWeakReferenceCache<OutingTrackRecord, ITimeRegionCollection> primaryTimeRegionsCache, IManagedTrackCollection managedTrackCollection)
        {
            analysisDataProviderFactory.ThrowIfNull(nameof(analysisDataProviderFactory));
            m_outingDataProviderFactory = outingDataProviderFactory.ThrowIfNull(nameof(outingDataProviderFactory));
            m_primaryTimeRegionsCache = primaryTimeRegionsCache.ThrowIfNull(nameof(primaryTimeRegionsCache));
            m_managedTrackCollection = managedTrackCollection.ThrowIfNull(nameof(managedTrackCollection));

            // The analysis data provider is built once, in Track mode, and shared by every
            // calculation; the factory itself is not kept.
            m_analysisDataProvider = analysisDataProviderFactory(AnalysisTimeRegionCalculationMode.Track);
        }

        /// <inheritdoc/>
        public ValueTask<ITimeRegionCollection> CalculateAync(IOuting outing, CancellationToken cancellationToken = default)
        {
            outing.ThrowIfNull(nameof(outing));

            // Moving an outing to another track, or off its track, changes the key, so regions
            // stored under the old assignment are not found under the new one.
            return m_primaryTimeRegionsCache.GetOrAddAsync
            (
                new OutingTrackRecord(outing.Id, outing.TrackId),
                async () =>
                {
                    Guid? trackId = outing.TrackId;
                    ITrackDefinition? trackDefinition = null;

                    // Apply track definition if the outing has been assigned to a track.
                    if (trackId.HasValue)
                    {
                        if (m_managedTrackCollection.TryGetTrack(trackId.Value, out var managedTrack))
                        {
                            trackDefinition = managedTrack.TrackDefinition.Value;
                        }
                        else
                        {
                            // An outing whose track id is not in the managed collection fails here
                            // instead of falling back to regions without a track.
                            throw new PrimaryTimeRegionCalculationException(PrimaryTimeRegionCalculationFailure.TrackNotFound);
                        }

                    }

                    var timeRegionProvider = m_outingDataProviderFactory(outing, m_analysisDataProvider, trackDefinition);
                    // The provider is initialized before HasFailedToApplyTrackDefinition and
                    // PrimaryTimeRegions are read below.
                    await timeRegionProvider.InitializeAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                    // Checked only when a definition was passed, so an outing without a track
                    // cannot fail at this step.
                    if (trackDefinition is not null && timeRegionProvider.HasFailedToApplyTrackDefinition)
                    {
                        throw new PrimaryTimeRegionCalculationException(PrimaryTimeRegionCalculationFailure.FailedToApplyTrack);
                    }

                    return timeRegionProvider.PrimaryTimeRegions.Value;
                }
            );
        }
    }
}
