/*
 * Exposes a single 64-bit length; the unit is left to implementers.
 */
namespace Qualefen {
	public interface ILengthProvider {
		long Length { get; }
	}
}
