using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="OssBomTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class OssBomTags {
    public static readonly OssBomTag All = new OssBomTag("com.qualefen.ossbom.all");
    public static readonly OssBomTag Vip = new OssBomTag("com.qualefen.ossbom.vip");
    public static readonly OssBomTag Ecu = new OssBomTag("com.qualefen.ossbom.ecu");
}
