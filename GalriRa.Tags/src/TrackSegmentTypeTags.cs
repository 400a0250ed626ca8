using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="TrackSegmentTypeTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class TrackSegmentTypeTags {
    /// <summary>
    /// A straight track segment.
    /// </summary>
    public static readonly TrackSegmentTypeTag Straight = new TrackSegmentTypeTag("com.qualefen.track.segment.type.straight");
    /// <summary>
    /// A corner.
    /// </summary>
    public static readonly TrackSegmentTypeTag CornerLeft = new TrackSegmentTypeTag("com.qualefen.track.segment.type.corner.left");
    /// <summary>
    /// A corner.
    /// </summary>
    public static readonly TrackSegmentTypeTag CornerRight = new TrackSegmentTypeTag("com.qualefen.track.segment.type.corner.right");
}
