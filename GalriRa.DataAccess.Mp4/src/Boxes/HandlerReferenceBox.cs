using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// Handler reference box "hdlr": the handler type (e.g. "vide", "soun") and name of a track.
/// </summary>
[ExcludeFromCodeCoverage]
public record HandlerReferenceBox(IReadOnlyList<byte> Flags, byte Version, string HandlerTypeFourCC, string Name) :
    FullBox("hdlr", Flags, Version);
