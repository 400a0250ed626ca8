using System;

namespace Qualefen.IO {
	/// <summary>
	/// Provides a writer over a stream of bytes.
	/// </summary>
	[CLSCompliant(false)]
	public interface IByteWriter {
		/// <summary>
		/// Writes a Boolean value to the current stream.
		/// </summary>
		void WriteBool(bool value);
		/// <summary>
		/// Writes a signed byte value to the current stream.
		/// </summary>
		void WriteSignedByte(sbyte value);
		/// <summary>
		/// Writes a byte value to the current stream.
		/// </summary>
		void WriteByte(byte value);
		/// <summary>
		/// Writes a signed 16-bit integer value to the current stream.
		/// </summary>
		void WriteShort(short value);
		/// <summary>
		/// Writes an unsigned 16-bit integer value to the current stream.
		/// </summary>
		void WriteUnsignedShort(ushort value);
		/// <summary>
		/// Writes a signed 32-bit integer value to the current stream.
		/// </summary>
		void WriteInt(int value);
		/// <summary>
		/// Writes an unsigned 32-bit integer value to the current stream.
		/// </summary>
		void WriteUnsignedInt(uint value);
		/// <summary>
		/// Writes a float value to the current stream.
		/// </summary>
		void WriteFloat(float value);
		/// <summary>
		/// Writes a signed 64-bit integer value to the current stream.
		/// </summary>
		void WriteLong(long value);
		/// <summary>
		/// Writes an unsigned 64-bit integer value to the current stream.
		/// </summary>
		void WriteUnsignedLong(ulong value);
		/// <summary>
		/// Writes a double value to the current stream.
		/// </summary>
		void WriteDouble(double value);
		/// <summary>
		/// Writes a DateTime value to the current stream.
		/// </summary>
		void WriteDateTime(DateTime value);
		/// <summary>
		/// Writes a string encoded in UTF-8 to the current stream.
		/// Returns the number of bytes written to the stream.
		/// </summary>
		int WriteUtf8String(string value);
		/// <summary>
		/// Writes a string encoded in UTF-8, prefixed with a value indicating its length, to the current stream.
		/// Returns the number of bytes written to the stream.
		/// </summary>
		int WriteLengthPrefixedUtf8String(string value);
		/// <summary>
		/// Writes a string encoded in UTF-8 and then a null terminator to the current stream. The null terminator is counted in the number of bytes written.
		/// Returns the number of bytes written to the stream.
		/// </summary>
		int WriteNullTerminatedUtf8String(string value);
		/// <summary>
		/// Writes the entire array to the current stream.
		/// Returns the number of bytes written to the stream.
		/// </summary>
		int WriteRawBytes(byte[] data);
		/// <summary>
		/// Writes the length of the array followed by the entire array to the current stream. The integer length prefix is counted in the number of bytes written.
		/// Returns the number of bytes written to the stream.
		/// </summary>
		int WriteLengthPrefixedRawBytes(byte[] data);
	}
}
