/*
 * Type codes that mark the value format of each stored outing property. Each uint packs the four
 * ASCII characters shown beside it, with the first character in the most significant byte.
 */
namespace GalriRa.Mp4.v5.Boxes;

public enum MP4PropertyType : uint
{
    NullTerminatedString =  0x7374726E, // "strn"
    DateTime             =  0x6474696D, // "dtim"

    TimeZone             =  0x746D7A6E, // "tmzn"
    EpochTicks           =  0x7473746D, // "tstm"

    GuidType             =  0x67756964, // "guid"

    SIValue              =  0x73697661, // "siva"

    Ticks                =  0x74636B73, // "tcks"

    Version              =  0x7672736E, // "vrsn"
}
