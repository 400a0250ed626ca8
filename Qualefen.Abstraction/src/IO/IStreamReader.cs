using System;
using System.Threading.Tasks;
using Autofac.Features.OwnedInstances;

namespace Qualefen.IO {
	/// <summary>
	/// Provides a reader over a stream of bytes.
	/// </summary>
	[CLSCompliant(false)]
	public interface IStreamReader : IEndiannessProvider, IByteReader, IAsyncByteReader, IStreamManipulator, IDisposable, ILengthProvider, IPositionProvider {
		/// <summary>
		/// Reads all characters from the current position to the end of the stream.
		/// </summary>
		string ReadAllAsUtf8String();
		/// <summary>
		/// Reads all characters from the current position to the end of the stream.
		/// </summary>
		Task<string> ReadAllAsUtf8StringAsync();
	}

	/// <summary>
	/// Here the caller states byte order per stream instead of taking the platform's.
	/// </summary>
	public delegate Owned<IStreamReader> StreamReaderFactory(global::System.IO.Stream stream, bool isLittleEndian);
}
