/*
 * One-byte codes for signed, unsigned and floating-point numeric types; no member equals zero.
 */
namespace GalriRa.Mp4.v5;

public enum NumericDataType : byte
{
    S8 = 0x01,
    U8 = 0x02,
    S16 = 0x03,
    U16 = 0x04,
    S32 = 0x05,
    U32 = 0x06,
    S64 = 0x07,
    U64 = 0x08,
    F32 = 0x09,
    F64 = 0x0A,
}
