/*
 * Delegate that creates a sink around the given outing updater cache.
 */
using GalriRa.Mp4.Outings;

namespace GalriRa.Mp4.v5.Data;

public delegate IOutingUpdaterCacheSink ChannelsDataBlockToOutingUpdaterCacheSinkFactory(IOutingUpdaterCache outingUpdaterCache);
