/*
 * Holds only a sample entry's data reference index as an immutable record; unlike the other boxes
 * it derives from no Box type and passes no type code.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.DataAccess.Mp4.Boxes
{

/// <summary>
/// Sample Entry Box https://docs.microsoft.com/en-us/windows/win32/medfound/sampleentry#syntax
/// </summary>
[ExcludeFromCodeCoverage]
public record SampleEntryBox
{
    public SampleEntryBox(ushort DataReferenceIndex)
    {
        this.DataReferenceIndex = DataReferenceIndex;
    }

    public ushort DataReferenceIndex { get; init; }

    public void Deconstruct(out ushort DataReferenceIndex)
    {
        DataReferenceIndex = this.DataReferenceIndex;
    }

    }
}
