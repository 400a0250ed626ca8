using System.IO;

namespace Qualefen.IO {
	/// <summary>
	/// Moves within, and resizes, the stream under a reader or writer.
	/// </summary>
	public interface IStreamManipulator {
		long Seek(long offset, SeekOrigin origin);
		void SetLength(long length);
	}
}
