using System.CodeDom.Compiler;

using JetBrains.Annotations;

namespace GalriRa.Tags.Overlays;

[PublicAPI]
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class OverlayGroupTags {
    public static readonly Schema.OverlayGroupTag Sport = new Schema.OverlayGroupTag("com.qualefen.overlaygroup.sport");
    public static readonly Schema.OverlayGroupTag Track = new Schema.OverlayGroupTag("com.qualefen.overlaygroup.track");
    public static readonly Schema.OverlayGroupTag Timing = new Schema.OverlayGroupTag("com.qualefen.overlaygroup.timing");
    public static readonly Schema.OverlayGroupTag Drag = new Schema.OverlayGroupTag("com.qualefen.overlaygroup.drag");
    public static readonly Schema.OverlayGroupTag None = new Schema.OverlayGroupTag("com.qualefen.overlaygroup.none");
}
