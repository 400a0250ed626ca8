/*
 * Holds the version read from a header box.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v4.Boxes
{

    [ExcludeFromCodeCoverage]
    public record HeaderBox(System.Version Version);
}
