using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes;

/// <summary>
/// Edit list box "elst".
/// </summary>
[ExcludeFromCodeCoverage]
public record EditListBox(IReadOnlyList<byte> Flags, byte Version, IReadOnlyList<EditListEntry> Entries) :
    FullBox("elst", Flags, Version);
