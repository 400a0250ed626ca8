/*
 * Removes a metadata box from a movie box, given the metadata of both boxes, the stream and a
 * writer.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IMovieBoxQuickTimeMetadataRemover
	{
		void Remove(
			BoxMetadata movieBoxMetadata,
			BoxMetadata metadataBoxMetadata,
			Stream stream,
			IStreamWriter streamWriter);
	}
}
