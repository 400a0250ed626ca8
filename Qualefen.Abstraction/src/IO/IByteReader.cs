using System;

namespace Qualefen.IO {
	/// <summary>
	/// Provides a reader over a stream of bytes.
	/// </summary>
	[CLSCompliant(false)]
	public interface IByteReader {
		/// <summary>
		/// Reads a Boolean value from the current stream.
		/// </summary>
		bool ReadBool();
		/// <summary>
		/// Reads a signed byte value from the current stream.
		/// </summary>
		sbyte ReadSignedByte();
		/// <summary>
		/// Reads a byte value from the current stream.
		/// </summary>
		byte ReadByte();
		/// <summary>
		/// Reads a signed 16-bit integer value from the current stream.
		/// </summary>
		short ReadShort();
		/// <summary>
		/// Reads an unsigned 16-bit integer value from the current stream.
		/// </summary>
		ushort ReadUnsignedShort();
		/// <summary>
		/// Reads a signed 32-bit integer value from the current stream.
		/// </summary>
		int ReadInt();
		/// <summary>
		/// Reads an unsigned 32-bit integer value from the current stream.
		/// </summary>
		uint ReadUnsignedInt();
		/// <summary>
		/// Reads a float value from the current stream.
		/// </summary>
		float ReadFloat();
		/// <summary>
		/// Reads a signed 64-bit integer value from the current stream.
		/// </summary>
		long ReadLong();
		/// <summary>
		/// Reads an unsigned 64-bit integer value from the current stream.
		/// </summary>
		ulong ReadUnsignedLong();
		/// <summary>
		/// Reads a double value from the current stream.
		/// </summary>
		double ReadDouble();
		/// <summary>
		/// Reads a DateTime value from the current stream.
		/// </summary>
		DateTime ReadDateTime();
		/// <summary>
		/// Reads a string encoded in ASCII with a fixed length from the current stream.
		/// </summary>
		string ReadAsciiString(int length);
		/// <summary>
		/// Reads a string encoded in ASCII and prefixed with a value indicating its length from the current stream.
		/// </summary>
		string ReadLengthPrefixedAsciiString();
		/// <summary>
		/// Reads a string encoded in ASCII until a null terminator from the current stream.
		/// </summary>
		string ReadNullTerminatedAsciiString();
		/// <summary>
		/// Reads a string encoded in UTF-8 with a fixed length from the current stream.
		/// </summary>
		string ReadUtf8String(int length);
		/// <summary>
		/// Reads a string encoded in UTF-8 and prefixed with a value indicating its length from the current stream.
		/// </summary>
		string ReadLengthPrefixedUtf8String();
		/// <summary>
		/// Reads a string encoded in UTF-8 until a null terminator from the current stream.
		/// </summary>
		string ReadNullTerminatedUtf8String();
		/// <summary>
		/// Reads a fixed number of bytes into an array from the current stream.
		/// </summary>
		/// <param name="data">The destination.</param>
		void ReadRawBytes(byte[] data);
		/// <summary>
		/// Reads the length of the array and reads the number of bytes from the current stream.
		/// </summary>
		byte[] ReadLengthPrefixedRawBytes();
	}
}
