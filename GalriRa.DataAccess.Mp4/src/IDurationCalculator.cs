/*
 * Computes a file's duration from its parsed boxes and stream.
 */
using Qualefen.IO;
using System;

namespace GalriRa.DataAccess.Mp4
{
	public interface IDurationCalculator
	{
		TimeSpan Calculate(IMp4File mp4File, IStreamReader streamReader);
	}
}
