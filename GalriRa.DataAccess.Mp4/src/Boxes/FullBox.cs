using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// A box whose content starts with a version byte and three flag bytes.
/// </summary>
[ExcludeFromCodeCoverage]
public abstract record FullBox(string FourCC, IReadOnlyList<byte> Flags, byte Version) : Box(FourCC);
