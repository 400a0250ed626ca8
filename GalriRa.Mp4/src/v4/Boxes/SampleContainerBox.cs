/*
 * This sample entry record adds the header, values and dictionary boxes to the data reference
 * index it passes to SampleEntryBox.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Mp4.v4.Boxes
{

    [ExcludeFromCodeCoverage]
    public record SampleContainerBox(
        ushort DataReferenceIndex,
        HeaderBox HeaderBox,
        ValuesBox ValuesBox,
        DictionaryBox DictionaryBox)
        : SampleEntryBox(DataReferenceIndex)
    {
    }
}
