/*
 * Registers the analysis components. The setting updaters get a new instance on every resolve,
 * while the time-region calculator and the analysis and coaching sessions are shared single
 * instances.
 */
namespace GalriRa.Apps.Modules
{
    using System.Diagnostics.CodeAnalysis;
    using Analysis;
    using Autofac;
    using Sessions;
    using TimeRegions;

    [ExcludeFromCodeCoverage]
    public class AppsAnalysisModule : Module
    {
        public AppsAnalysisModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<AnalysisTimeRegionCalculationModeSettingUpdater>().As<IAnalysisTimeRegionCalculationModeSettingUpdater>();
            builder.RegisterType<DistanceDomainChannelAnalysisSettingUpdater>().As<IDistanceDomainChannelAnalysisSettingUpdater>();
            builder.RegisterType<DomainModeAnalysisSettingUpdater>().As<IDomainModeAnalysisSettingUpdater>();
            builder.RegisterType<UnitSchemeAnalysisSettingUpdater>().As<IUnitSchemeAnalysisSettingUpdater>();
            builder.RegisterType<PrimaryTimeRegionCalculator>().As<IPrimaryTimeRegionCalculator>().SingleInstance();
            // One shared AnalysisSession serves both the app's session interface and the analysis
            // engine's presenter interface, so both resolve to the same object.
            builder.RegisterType<AnalysisSession>().As<IAnalysisSession>().As<AnalysisEngine.Presenter.IAnalysisSession>().SingleInstance();
            // Likewise, one CoachingSession instance backs both coaching session interfaces.
            builder.RegisterType<CoachingSession>().As<ICoachingSession>().As<AnalysisEngine.Coaching.Sessions.ICoachingSession>().SingleInstance();
        }
    }
}
