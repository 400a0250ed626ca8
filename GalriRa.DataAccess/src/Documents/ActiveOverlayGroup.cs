/*
 * Immutable pairing of a time range with an overlay group tag and a version number. A null range
 * throws ArgumentNullException; the tag is stored unchecked, and the version defaults to
 * CurrentVersion, 1.
 */
namespace GalriRa.DataAccess.Documents
{
    using System;
    using GalriRa.Tags.Overlays.Schema;
    using Qualefen.Data;

    public class ActiveOverlayGroup : IActiveOverlayGroup
    {
        public const int CurrentVersion = 1;

        public ActiveOverlayGroup(ITimeRange timeRange, OverlayGroupTag overlayGroupTag, int version = CurrentVersion)
        {
            TimeRange = timeRange ?? throw new ArgumentNullException(nameof(timeRange));
            Tag = overlayGroupTag;
            Version = version;
        }

        public ITimeRange TimeRange { get; }

        public OverlayGroupTag Tag { get; }

        public int Version { get; }
    }
}
