using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="FirmwareTypeTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class FirmwareTypeTags {
    public static readonly FirmwareTypeTag Mmp = new FirmwareTypeTag("com.qualefen.firmwaretype.mmp");
    public static readonly FirmwareTypeTag Vip = new FirmwareTypeTag("com.qualefen.firmwaretype.vip");
    public static readonly FirmwareTypeTag Camera = new FirmwareTypeTag("com.qualefen.firmwaretype.camera");
    public static readonly FirmwareTypeTag App = new FirmwareTypeTag("com.qualefen.firmwaretype.app");
    public static readonly FirmwareTypeTag AppCommsProtos = new FirmwareTypeTag("com.qualefen.firmwaretype.app.comms-protos");
}
