/*
 * Document component translator pairing the persisted GpsPoint type with the IGpsPoint model.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.Geo.Persistence.Translators;

public interface IGpsPointTranslator : IDocumentComponentTranslator<InternalDocuments.GpsPoint, IGpsPoint>
{
}
