/*
 * Holds tag strings for standard track measurements as const values, which are compiled into each
 * caller.
 */
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.Apps.Data
{
    public static class StandardTrackDataTags
    {
        public const string TrackLineLength = "com.qualefen.tracks.startfinishline.length";
        public const string TrackLength = "com.qualefen.tracks.length";
    }
}
