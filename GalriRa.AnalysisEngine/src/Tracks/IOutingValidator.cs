/*
 * Declares a check of whether a track definition may be applied to an outing.
 */
namespace GalriRa.AnalysisEngine.Tracks;

using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Tracks;

public interface IOutingValidator
{
    bool CanApplyTrackDefinitionToOuting(IOuting outing, ITrackDefinition trackDefinition);
}
