/*
 * Factory delegate that creates a coaching statistic provider for one outing's data provider.
 */
#region Usings
using GalriRa.AnalysisEngine.Providers.Outing;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Providers;

public delegate ICoachingStatisticProvider CoachingStatisticProviderFactory(IOutingDataProvider outingDataProvider);
