/*
 * Factory delegate that builds a view model for one coaching statistic from the channel's
 * metadata.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Data;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public delegate ICoachingStatisticViewModel CoachingStatisticViewModelFactory(CoachingStatistic coachingStatistic, IChannelMetadata channelMetadata);
