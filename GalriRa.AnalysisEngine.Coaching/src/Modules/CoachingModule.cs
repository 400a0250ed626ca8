/*
 * Registers the coaching services with Autofac so each can be resolved by its interface. The
 * context, statistic provider and statistics repository use Autofac's default lifetime, so every
 * resolution creates a new instance. The data provider factory, the session, both consistency
 * calculators and both delta comparers are single instances shared for the container's lifetime.
 * The comparers are exposed only as IComparer of the two result types, so any consumer asking for
 * a comparer of LapConsistencyResult or TrackSegmentConsistencyResult receives the delta comparer.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.AnalysisEngine.Coaching.Contexts;
using GalriRa.AnalysisEngine.Coaching.Providers;
using GalriRa.AnalysisEngine.Coaching.Repositories;
using GalriRa.AnalysisEngine.Coaching.Sessions;
using GalriRa.AnalysisEngine.Coaching.TimeRegions;
using Autofac;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Coaching.Modules;

[ExcludeFromCodeCoverage]
public sealed class CoachingModule : Module
{
    #region Overrides

    protected override void Load(ContainerBuilder builder)
    {
        // Autofac calls Load while building the container, so a null builder fails here before any
        // registration is attempted.
        builder.ThrowIfNull();

        builder
            .RegisterType<OutingCoachingContext>()
            .As<IOutingCoachingContext>();

        builder
            .RegisterType<CoachingStatisticProvider>()
            .As<ICoachingStatisticProvider>();

        builder
            .RegisterType<OutingDataProviderAsyncFactory>()
            .As<IOutingDataProviderAsyncFactory>()
            .SingleInstance();

        builder
            .RegisterType<CoachingStatisticsRepository>()
            .As<ICoachingStatisticsRepository>();

        // Because the session is a single instance, every view model that takes ICoachingSession
        // sees the same current context and unit scheme, and therefore receives the same change
        // events.
        builder
            .RegisterType<CoachingSession>()
            .As<ICoachingSession>()
            .SingleInstance();

        builder
            .RegisterType<LapConsistencyCalculator>()
            .As<ILapConsistencyCalculator>()
            .SingleInstance();

        builder
            .RegisterType<LapConsistencyResultDeltaComparer>()
            .As<IComparer<LapConsistencyResult>>()
            .SingleInstance();

        builder
            .RegisterType<TrackSecondaryTimeRegionConsistencyCalculator>()
            .As<ITrackSecondaryTimeRegionConsistencyCalculator>()
            .SingleInstance();

        builder
            .RegisterType<TrackSegmentConsistencyResultDeltaComparer>()
            .As<IComparer<TrackSegmentConsistencyResult>>()
            .SingleInstance();
    }

    #endregion
}
