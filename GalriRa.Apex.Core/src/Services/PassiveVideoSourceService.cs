/*
 * Keeps one video source per outing id in a concurrent dictionary. Updating builds a new source
 * from the URI and replaces any earlier one for that id. Lookup returns null for ids never
 * updated.
 */
using System.Collections.Concurrent;
using GalriRa.Apps.Services;
using GalriRa.UI.Video;
using Qualefen.Extensions;

namespace GalriRa.Apex.Core.Services
{
    public class PassiveVideoSourceService : IPassiveVideoSourceService
    {
        public PassiveVideoSourceService(IVideoSourceFactory videoSourceFactory)
        {
            m_videoSourceFactory = videoSourceFactory.ThrowIfNull(nameof(videoSourceFactory));
            m_videoSources = new();
        }

        public void UpdateVideoSource(Guid outingId, Uri uri)
        {
            // Create runs before the store, so when two callers update the same id the last
            // assignment wins.
            m_videoSources[outingId] = m_videoSourceFactory.Create(uri);
        }

        public IVideoSource? TryGetVideoSource(Guid outingId)
        {
            _ = m_videoSources.TryGetValue(outingId, out var videoSource);
            return videoSource;
        }

        private readonly IVideoSourceFactory m_videoSourceFactory;
        private readonly ConcurrentDictionary<Guid, IVideoSource> m_videoSources;
    }
}
