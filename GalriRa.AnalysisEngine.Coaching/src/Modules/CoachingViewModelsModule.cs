/*
 * Registers the six coaching view models with Autofac against their interfaces, all with the
 * default lifetime, so every resolution yields a new instance. Some of these constructors also
 * take per-item data, such as a statistic or a consistency result, that has to be supplied when
 * the view model is created.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Coaching.ViewModels;
using Autofac;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Coaching.Modules;

[ExcludeFromCodeCoverage]
public sealed class CoachingViewModelsModule : Module
{
    #region Overrides

    protected override void Load(ContainerBuilder builder)
    {
        builder.ThrowIfNull();

        builder
            .RegisterType<CoachingStatisticsViewModel>()
            .As<ICoachingStatisticsViewModel>();

        builder
            .RegisterType<CoachingStatisticViewModel>()
            .As<ICoachingStatisticViewModel>();

        builder
            .RegisterType<CoachingTrajectoriesViewModel>()
            .As<ICoachingTrajectoriesViewModel>();

        builder
            .RegisterType<LapConsistencyViewModel>()
            .As<ILapConsistencyViewModel>();

        builder
            .RegisterType<TrackSegmentCoachingViewModel>()
            .As<ITrackSegmentCoachingViewModel>();

        builder
            .RegisterType<TrackSegmentConsistencyViewModel>()
            .As<ITrackSegmentConsistencyViewModel>();
    }

    #endregion
}
