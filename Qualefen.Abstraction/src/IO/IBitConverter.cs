/*
 * Gives the members of System.BitConverter as an instance interface, so a caller can receive an
 * implementation rather than calling the static class. GetBytes turns each primitive into a new
 * byte array. The To* methods read a primitive back, starting at startIndex. ToString renders
 * bytes as text.
 */
namespace Qualefen.IO
{
    /// <summary>
    /// Converts base data types to and from arrays of bytes in the system's byte order.
    /// </summary>
    public interface IBitConverter
    {
        /// <summary>
        /// Tells callers which byte order GetBytes writes and the To* methods read.
        /// </summary>
        bool IsLittleEndian { get; }
        /// <summary>
        /// This and Int64BitsToDouble reinterpret the same 64 bits rather than converting the
        /// number.
        /// </summary>
        long DoubleToInt64Bits(double value);
        byte[] GetBytes(bool value);
        byte[] GetBytes(sbyte value);
        byte[] GetBytes(byte value);
        byte[] GetBytes(char value);
        byte[] GetBytes(double value);
        byte[] GetBytes(short value);
        byte[] GetBytes(int value);
        byte[] GetBytes(long value);
        byte[] GetBytes(float value);
        byte[] GetBytes(ushort value);
        byte[] GetBytes(uint value);
        byte[] GetBytes(ulong value);
        double Int64BitsToDouble(long value);
        bool ToBoolean(byte[] value, int startIndex);
        sbyte ToSByte(byte[] value, int startIndex);
        byte ToByte(byte[] value, int startIndex);
        char ToChar(byte[] value, int startIndex);
        double ToDouble(byte[] value, int startIndex);
        short ToInt16(byte[] value, int startIndex);
        int ToInt32(byte[] value, int startIndex);
        long ToInt64(byte[] value, int startIndex);
        float ToSingle(byte[] value, int startIndex);
        /// <summary>
        /// The overloads narrow what gets rendered: the whole array, from startIndex on, or length
        /// bytes from startIndex.
        /// </summary>
        string ToString(byte[] value);
        string ToString(byte[] value, int startIndex);
        string ToString(byte[] value, int startIndex, int length);
        ushort ToUInt16(byte[] value, int startIndex);
        uint ToUInt32(byte[] value, int startIndex);
        ulong ToUInt64(byte[] value, int startIndex);
    }
}
