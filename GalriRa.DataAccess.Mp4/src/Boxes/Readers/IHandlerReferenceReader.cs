/*
 * Reads a handler reference box located by its previously parsed metadata.
 */
using Qualefen.IO;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IHandlerReferenceReader
	{
		HandlerReferenceBox Read(BoxMetadata handlerReferenceBoxMetadata, IStreamReader streamReader);
	}
}
