/*
 * Captures the session's time region calculation mode as an int once, at construction, and returns
 * that snapshot as the default; later changes to the session's value are not seen.
 */
using GalriRa.AnalysisEngine.Presenter;
using Qualefen.Extensions;

namespace GalriRa.Apps.Settings
{
    public class TimeRegionCalculationModeDefaultValueSelector : ITimeRegionCalculationModeDefaultValueSelector
    {
        private readonly int m_analysisTimeRegionCalculationMode;

        public TimeRegionCalculationModeDefaultValueSelector(IAnalysisSession analysisSession)
        {
            m_analysisTimeRegionCalculationMode = (int)analysisSession.ThrowIfNull(nameof(analysisSession)).TimeRegionCalculationMode.Value;
        }

        public int SelectDefaultValue() => m_analysisTimeRegionCalculationMode;
    }
}
