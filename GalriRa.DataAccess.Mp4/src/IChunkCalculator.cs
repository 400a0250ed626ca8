/*
 * Derives a track's chunk list from its sample size, chunk offset and sample-to-chunk boxes.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4
{
	public interface IChunkCalculator
	{
		IReadOnlyList<Chunk> Calculate(
			SampleSizeBox sampleSizeBox,
			BaseChunkOffsetBox baseChunkOffsetBox,
			SampleToChunkBox sampleToChunkBox);
	}
}
