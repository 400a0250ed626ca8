using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="TrackTypeTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class TrackTypeTags {
    /// <summary>
    /// A Circuit Race-Track
    /// </summary>
    public static readonly TrackTypeTag Circuit = new TrackTypeTag("com.qualefen.track.type.circuit");
    /// <summary>
    /// An Autocross Track
    /// </summary>
    public static readonly TrackTypeTag Autocross = new TrackTypeTag("com.qualefen.track.type.autocross");
    /// <summary>
    /// A Rally Track
    /// </summary>
    public static readonly TrackTypeTag Rally = new TrackTypeTag("com.qualefen.track.type.rally");
    /// <summary>
    /// A Drag-Race Track
    /// </summary>
    public static readonly TrackTypeTag DragRace = new TrackTypeTag("com.qualefen.track.type.dragrace");
}
