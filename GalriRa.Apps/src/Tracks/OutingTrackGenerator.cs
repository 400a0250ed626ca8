/*
 * Builds a track from part of an outing. A definition generator derives the track definition from
 * the outing data inside the time range. On success, the track factory turns that definition into
 * a track with the given name and sources, owned by the current user. If the definition step
 * fails, the method returns (false, null) without calling the factory.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.DataAccess.Sessions;
using GalriRa.Geo.Tracks;
using Qualefen.Data;
using Qualefen.Extensions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using static Qualefen.Extensions.StringExtensions;
using static Qualefen.Extensions.ThrowHelper;

namespace GalriRa.Apps.Tracks
{
    /// <summary>
    /// Defines a type that can generate an outing <see cref="ITrack"/> from an <see cref="IOutingDataProvider"/>.
    /// </summary>
    public class OutingTrackGenerator : IOutingTrackGenerator
    {
        // INJECTED

        private readonly IOutingTrackDefinitionGenerator m_outingTrackDefinitionGenerator;
        private readonly TrackFactory m_trackFactory;
        private readonly IUserIdSession m_userIdSession;

        // CTOR

        /// <summary>
        /// Initializes an instance (constructor).
        /// </summary>
        public OutingTrackGenerator(IOutingTrackDefinitionGenerator outingTrackDefinitionGenerator, TrackFactory trackFactory, IUserIdSession userIdSession)
        {
            m_outingTrackDefinitionGenerator = outingTrackDefinitionGenerator.ThrowIfNull(nameof(outingTrackDefinitionGenerator));
            m_trackFactory = trackFactory.ThrowIfNull(nameof(trackFactory));
            m_userIdSession = userIdSession.ThrowIfNull(nameof(userIdSession));
        }

        // INTERFACE IOutingTrackGenerator

        /// <inheritdoc/>
        public async Task<(bool Success, ITrack? Track)> TryGenerateAsync(string name, IOutingDataProvider outingDataProvider, ITimeRange timeRange, IReadOnlyList<TrackSource> trackSources, CancellationToken cancellationToken = default)
        {
            name.ThrowIfNullOrWhiteSpace(nameof(name));
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));
            timeRange.ThrowIfNull(nameof(timeRange));
            trackSources.ThrowIfNull(nameof(trackSources));

            ITrack? track = null;

            (bool success, ITrackDefinition? trackDefinition) = await m_outingTrackDefinitionGenerator.TryGenerateAsync(outingDataProvider, timeRange, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

            // When success is true the definition is taken to be non-null, hence the
            // null-forgiving operator below.
            if (success)
            {
                // The owner is the session's current user id at the time of the call, and every
                // generated track gets the IsPersisted and HasBeenActive flags.
                track = m_trackFactory.Invoke
                (
                    name,
                    trackDefinition!,
                    m_userIdSession.Current.Value,
                    trackSources,
                    TrackFlags.IsPersisted | TrackFlags.HasBeenActive
                );
            }

            // Success is judged from the track itself, so a factory that returns null still yields
            // (false, null).
            return (track is not null, track);
        }
    }
}
