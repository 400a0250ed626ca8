/*
 * Binds the generic delete operation to tracks, with factories that take the track and,
 * optionally, a deferred failure message.
 */
using GalriRa.Geo.Tracks;

namespace GalriRa.Apps.Operations
{
    public delegate IDeleteTrackOperation DeleteTrackOperationFactory(ITrack track);

    public delegate IDeleteTrackOperation DeleteTrackOperationMessageFactory(ITrack track, System.Func<string> failedMessageFactory);

    public interface IDeleteTrackOperation : IDeleteDocumentOperation<ITrack, GalriRa.Geo.Persistence.InternalDocuments.Track>
    {
    }
}
