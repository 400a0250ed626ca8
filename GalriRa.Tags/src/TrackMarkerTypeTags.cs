using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="TrackMarkerTypeTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class TrackMarkerTypeTags {
    /// <summary>
    /// A marker purely used as a timing split during a lap.
    /// </summary>
    public static readonly TrackMarkerTypeTag Sector = new TrackMarkerTypeTag("com.qualefen.track.marker.type.sector");
    /// <summary>
    /// Marker indicating the start line on a track. 
    /// </summary>
    public static readonly TrackMarkerTypeTag StartLine = new TrackMarkerTypeTag("com.qualefen.track.marker.type.start");
    /// <summary>
    /// Marker indicating the finish line on a track. 
    /// </summary>
    public static readonly TrackMarkerTypeTag FinishLine = new TrackMarkerTypeTag("com.qualefen.track.marker.type.finish");
    /// <summary>
    /// Marker indicating a combined start and finish line on a track. 
    /// </summary>
    public static readonly TrackMarkerTypeTag StartFinishLine = new TrackMarkerTypeTag("com.qualefen.track.marker.type.startfinish");
}
