/*
 * Returns a track definition derived from the input by reversing it.
 */
namespace GalriRa.Geo.Tracks;

public interface ITrackDefinitionReverser
{
    ITrackDefinition Reverse(ITrackDefinition trackDefinition);
}
