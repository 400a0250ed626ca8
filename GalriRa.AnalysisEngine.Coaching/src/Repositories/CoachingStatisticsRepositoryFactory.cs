/*
 * Factory delegate that creates a coaching statistics repository for one outing's data provider.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Providers.Outing;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.Repositories;

public delegate ICoachingStatisticsRepository CoachingStatisticsRepositoryFactory(IOutingDataProvider outingDataProvider);
