using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="OutingSourceTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class OutingSourceTags {
    /// <summary>
    /// Somewhere on the system the car is connected to.
    /// </summary>
    public static readonly OutingSourceTag Pdr1 = new OutingSourceTag("com.qualefen.outing.source.gm.pdr1");
    /// <summary>
    /// Somewhere on the system the car is connected to.
    /// </summary>
    public static readonly OutingSourceTag Pdr2 = new OutingSourceTag("com.qualefen.outing.source.gm.pdr2");
    /// <summary>
    /// Somewhere on the system the car is connected to.
    /// </summary>
    public static readonly OutingSourceTag Pdr2_5 = new OutingSourceTag("com.qualefen.outing.source.pdr2_5");
    /// <summary>
    /// Somewhere on the system the car is connected to.
    /// </summary>
    public static readonly OutingSourceTag Dxr = new OutingSourceTag("com.qualefen.outing.source.dxr");
    /// <summary>
    /// Somewhere on the system the car is connected to.
    /// </summary>
    public static readonly OutingSourceTag OemDemo = new OutingSourceTag("com.qualefen.outing.source.oemdemo");
}
