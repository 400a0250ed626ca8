/*
 * Sets up the lookup from overlay group tag to layout container factory. The base receives the
 * cache and the factory to fall back on, and the constructor then registers the sport, timing and
 * track factories under their group tags.
 */
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Tags.Overlays;
using Qualefen.Caching;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Containers.Repositories;

public class OspreyOverlayLayoutContainerFactoryRepository : OverlayLayoutContainerFactoryRepository, IOspreyOverlayLayoutContainerFactoryRepository
{
    public OspreyOverlayLayoutContainerFactoryRepository(
        ISportOverlayLayoutContainerFactory sportOverlayLayoutContainerFactory,
        ITimingOverlayLayoutContainerFactory timingOverlayLayoutContainerFactory,
        ITrackOverlayLayoutContainerFactory trackOverlayLayoutContainerFactory,
        IEternalCache<Tags.Overlays.Schema.OverlayGroupTag, IOverlayLayoutContainerFactory> cache,
        IOverlayLayoutContainerFactory defaultFactory)
        : base(
            cache,
            defaultFactory)
    {
        // These checks run before any Add call, so a null factory fails construction instead of
        // being registered.
        sportOverlayLayoutContainerFactory.ThrowIfNull(nameof(sportOverlayLayoutContainerFactory));
        timingOverlayLayoutContainerFactory.ThrowIfNull(nameof(timingOverlayLayoutContainerFactory));
        trackOverlayLayoutContainerFactory.ThrowIfNull(nameof(trackOverlayLayoutContainerFactory));

        // Add the default containers.
        Add(OverlayGroupTags.Sport, sportOverlayLayoutContainerFactory);
        Add(OverlayGroupTags.Timing, timingOverlayLayoutContainerFactory);
        Add(OverlayGroupTags.Track, trackOverlayLayoutContainerFactory);
    }
}
