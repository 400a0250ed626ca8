/*
 * Attempts to build a track definition from an existing one and the given markers, reporting
 * success in the tuple.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Tracks;

public interface ITrackDefinitionGenerator
{
    (bool successful, ITrackDefinition definition) TryGenerate(ITrackDefinition trackDefinition, IReadOnlyList<ITrackMarker> markers);
}
