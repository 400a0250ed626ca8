/*
 * Names the regions of a given collection and returns nothing.
 */
using Qualefen.Data;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.TimeRegions;

public interface ITimeRegionNameProvider
{
    void NameRegions(ITimeRegionCollection timeRegions);
}
