/*
 * Model of the "adud" dictionary box, which maps 16-bit unit quantity ids to their tag strings.
 */
using GalriRa.DataAccess.Mp4.Boxes;

using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v5.Boxes
{
    [ExcludeFromCodeCoverage]
    public record UnitsDatabaseBox(
            IReadOnlyDictionary<ushort, string> UnitQuantityIdTags) 
        : DictionaryBox<ushort, string>("adud",
                                        UnitQuantityIdTags);
}
