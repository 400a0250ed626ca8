/*
 * Whole-document translator, not a component one, pairing the persisted Track with ITrack.
 */
using GalriRa.Geo.Tracks;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.Geo.Persistence.Translators;

public interface ITrackTranslator : IDocumentTranslator<InternalDocuments.Track, ITrack>
{
}
