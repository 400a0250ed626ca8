/*
 * Reports whether the byte order in use is little-endian.
 */
namespace Qualefen.IO {
	public interface IEndiannessProvider {
		bool IsLittleEndian { get; }
	}
}
