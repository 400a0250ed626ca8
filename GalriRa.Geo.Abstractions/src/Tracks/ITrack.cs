/*
 * Track document contract combining sync, cloud storage, flags, naming, description, favourites,
 * thumbnails and cloning. The definition is exposed through INotifiableValue, and sources are
 * exposed as a read-only list.
 */
using GalriRa.Persistence;
using GalriRa.Persistence.InternalDocuments;
using Qualefen.Data;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.Sync;

namespace GalriRa.Geo.Tracks;

[DocumentType(DocumentType.Track)]
public interface ITrack : ISyncable<ITrack>, ICloudDocument, IFlaggable<TrackFlags>, INameable, IDescribable,
    IFavouritable, IHasThumbnails, ICloneable<ITrack>
{
    DateTime CreatedTime { get; }

    INotifiableValue<ITrackDefinition> TrackDefinition { get; }

    IReadOnlyList<TrackSource> TrackSources { get; }
}
