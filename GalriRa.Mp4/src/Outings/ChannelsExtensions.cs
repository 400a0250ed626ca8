/*
 * Looks up the GPS latitude and longitude channels in an outing's channel collection. It tries the
 * current tag from ChannelTags first and a fixed legacy tag string second. The lookup pair comes
 * back unchanged, so callers test success before they use the channel.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Tags;

namespace GalriRa.Mp4.Outings
{
  internal static class ChannelsExtensions
  {
    private const string s_latitudeChannelTag = "com.qualefen.channel.latitude";
    private const string s_longitudeChannelTag = "com.qualefen.channel.longitude";

    internal static (bool success, IChannel channel) TryGetLatitudeChannel(this IChannels channels)
      => TryGetChannel(ChannelTags.GpsLatitude.Value, s_latitudeChannelTag, channels);

    internal static (bool success, IChannel channel) TryGetLongitudeChannel(this IChannels channels)
      => TryGetChannel(ChannelTags.GpsLongitude.Value, s_longitudeChannelTag, channels);

    /// <summary>
    /// The legacy lookup runs only when the first lookup fails. If both fail, the caller gets
    /// whatever pair the second TryGet produced.
    /// </summary>
    private static (bool success, IChannel channel) TryGetChannel(string channelTag, string legacyChannelTag, IChannels channels)
    {
      var (success, channel) = channels.TryGet(channelTag);

      if (!success)
      {
        // Try the old tag if the new tag didn't work.
        (success, channel) = channels.TryGet(legacyChannelTag);
      }

      return (success, channel);
    }
  }
}
