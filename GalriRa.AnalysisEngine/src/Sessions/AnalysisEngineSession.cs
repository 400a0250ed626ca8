/*
 * Builds the session's data provider once, at construction. It checks the factory for null, then
 * invokes it in the internal time-region calculation mode.
 */
using GalriRa.AnalysisEngine.Providers;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Sessions
{
  public class AnalysisEngineSession : IAnalysisEngineSession
  {
    public AnalysisEngineSession(AnalysisDataProviderFactory analysisDataProviderFactory)
    {
      AnalysisDataProvider = ThrowHelper
        .ThrowIfNull(analysisDataProviderFactory, nameof(analysisDataProviderFactory))
        .Invoke(analysisTimeRegionCalculationMode: AnalysisTimeRegionCalculationMode.Internal);
    }

    public IAnalysisDataProvider AnalysisDataProvider { get; }
  }
}
