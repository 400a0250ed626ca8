/*
 * Writes 64-bit chunk offset boxes and exposes an OffsetToSubtract value.
 */
namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ILargeChunkOffsetBoxWriter : IFullBoxWriter<LargeChunkOffsetBox>
	{
		uint OffsetToSubtract { get; }
	}
}
