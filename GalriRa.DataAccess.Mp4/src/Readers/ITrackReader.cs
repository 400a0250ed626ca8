/*
 * Tries to build the track for a given handler type code, returning a success flag with the track.
 * It accepts a cancellation token.
 */
using Qualefen.IO;
using System.Threading;

namespace GalriRa.DataAccess.Mp4.Readers
{
	public interface ITrackReader
	{
		(bool extracted, Track track) TryExtract(
			IMp4File mp4File,
			IStreamReader streamReader,
			string handlerTypeFourCC,
			CancellationToken cancellationToken = default);
	}
}
