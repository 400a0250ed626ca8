/*
 * Factory delegate that builds the view model for one channel's statistics across outings, given
 * the channel metadata and the unit scheme to display in.
 */
#region Usings
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Tags.Schema;
#endregion

namespace GalriRa.AnalysisEngine.Coaching.ViewModels;

public delegate ICoachingStatisticsViewModel CoachingStatisticsViewModelFactory(OutingsCoachingStatistics outingsCoachingStatistics, IChannelMetadata channelMetadata, UnitSchemeTag unitSchemeTag);
