/*
 * Asynchronous counterparts of the primitive reads. Each method returns a Task that produces one
 * decoded value, and each accepts an optional CancellationToken that defaults to none.
 * IStreamReader implements this interface together with the synchronous IByteReader.
 * StreamReaderFactory builds that reader from a stream plus a little-endian flag, so both read
 * styles run on the same reader.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.IO {
	public interface IAsyncByteReader {
		Task<bool> ReadBoolAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<sbyte> ReadSignedByteAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<byte> ReadByteAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<short> ReadShortAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<ushort> ReadUnsignedShortAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<int> ReadIntAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<uint> ReadUnsignedIntAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<float> ReadFloatAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<long> ReadLongAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<ulong> ReadUnsignedLongAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<double> ReadDoubleAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<DateTime> ReadDateTimeAsync(CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Takes an explicit length, whereas the length-prefixed variants read their length from
		/// the data before the characters.
		/// </summary>
		Task<string> ReadAsciiStringAsync(int length, CancellationToken cancellationToken = default(CancellationToken));
		Task<string> ReadLengthPrefixedAsciiStringAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<string> ReadUtf8StringAsync(int length, CancellationToken cancellationToken = default(CancellationToken));
		Task<string> ReadLengthPrefixedUtf8StringAsync(CancellationToken cancellationToken = default(CancellationToken));
		Task<string> ReadNullTerminatedUtf8StringAsync(CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Returns a plain Task: the caller supplies the array, and its length sets how many bytes
		/// are read into it.
		/// </summary>
		Task ReadRawBytesAsync(byte[] data, CancellationToken cancellationToken = default(CancellationToken));
		Task<byte[]> ReadLengthPrefixedRawBytesAsync(CancellationToken cancellationToken = default(CancellationToken));
	}
}
