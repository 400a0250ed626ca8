/*
 * Binds the component translator to a stored video image and its document interface.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators;

public interface IVideoImageTranslator : IDocumentComponentTranslator<VideoImage, IVideoImage>
{
}
