/*
 * Exposes a 64-bit position that callers can read and move.
 */
namespace Qualefen {
	public interface IPositionProvider {
		long Position { get; set; }
	}
}
