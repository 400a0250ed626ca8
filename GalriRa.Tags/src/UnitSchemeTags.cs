using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="UnitSchemeTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class UnitSchemeTags {
    /// <summary>
    /// UK style units
    /// </summary>
    public static readonly UnitSchemeTag UK = new UnitSchemeTag("com.qualefen.unitscheme.uk");
    /// <summary>
    /// US customary style units
    /// </summary>
    public static readonly UnitSchemeTag US = new UnitSchemeTag("com.qualefen.unitscheme.us");
    /// <summary>
    /// S.I. Standard metric style units
    /// </summary>
    public static readonly UnitSchemeTag Metric = new UnitSchemeTag("com.qualefen.unitscheme.metric");
}
