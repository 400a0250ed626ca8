/*
 * Registers the Osprey overlay models under their interfaces, together with the sport layout and
 * the overlay settings. The overlays have no lifetime setting, so each resolution builds a fresh
 * overlay object, while OspreyOverlaysSettings is one shared instance. Many renderers in
 * OverlaysPerformanceOspreyEvtenixModule serve interfaces registered here, so the two modules are
 * used together.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Features.AttributeFilters;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;
using GalriRa.Overlays.Performance.Osprey.Overlays.Layouts;

namespace GalriRa.Overlays.Performance.Osprey;

[ExcludeFromCodeCoverage]
public class OverlaysPerformanceOspreyModule :
    Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        builder.RegisterType<ActiveHandlingOverlay>().As<IActiveHandlingOverlay>();
        builder.RegisterType<AmbientAirTemperatureOverlay>().As<IAmbientAirTemperatureOverlay>();
        builder.RegisterType<DateTimeOverlay>().As<IDateTimeOverlay>();
        builder.RegisterType<ElapsedTimeOverlay>().As<IElapsedTimeOverlay>();
        builder.RegisterType<ForcesBrakeAndThrottleOverlay>().As<IForcesBrakeAndThrottleOverlay>();
        builder.RegisterType<ForcesMagnitudeOverlay>().As<IForcesMagnitudeOverlay>();
        builder.RegisterType<LapTimeOverlay>().As<ILapTimeOverlay>();
        // No renderer in the Evtenix module is registered for ILongitudinalGOverlay.
        builder.RegisterType<LongitudinalGOverlay>().As<ILongitudinalGOverlay>();
        builder.RegisterType<PerformanceTimerOverlay>().As<IPerformanceTimerOverlay>();
        builder.RegisterType<PerformanceTimersOverlay>().As<IPerformanceTimersOverlay>();
        builder.RegisterType<PerformanceTimersCompositeOverlay>().As<IPerformanceTimersCompositeOverlay>();
        builder.RegisterType<PerformanceTractionModeOverlay>().As<IPerformanceTractionModeOverlay>();
        builder.RegisterType<OdometerOverlay>().As<IOdometerOverlay>();
        builder.RegisterType<DriveModeOverlay>().As<IDriveModeOverlay>();
        builder.RegisterType<TachoEngineStartStopOverlay>().As<ITachoEngineStartStopOverlay>();
        builder.RegisterType<SportTopOverlay>().As<ISportTopOverlay>();
        builder.RegisterType<TrackTopOverlay>().As<ITrackTopOverlay>();
        builder.RegisterType<TimingTopOverlay>().As<ITimingTopOverlay>();
        // The Velrator and Evtenix bottom overlays have separate interfaces, so both can be
        // registered side by side without one replacing the other.
        builder.RegisterType<VelratorTrackSportBottomOverlay>().As<IVelratorTrackSportBottomOverlay>();
        builder.RegisterType<EvtenixTrackSportBottomOverlay>().As<IEvtenixTrackSportBottomOverlay>();
        // The Evtenix module's timing bottom renderer is bound to IEvtenixTimingBottomOverlay, not
        // to this interface.
        builder.RegisterType<TimingBottomOverlay>().As<ITimingBottomOverlay>();

        // SportLayout is the only IOverlayGroupLayout registered in this module; attribute
        // filtering lets KeyFilter attributes on its constructor select keyed services, such as
        // the keyed brake or throttle renderers.
        builder.RegisterType<SportLayout>()
            .WithAttributeFiltering()
            .As<IOverlayGroupLayout>();

        // Every component that takes IOspreyOverlaysSettings receives this same object for the
        // life of the container.
        builder.RegisterType<OspreyOverlaysSettings>().As<IOspreyOverlaysSettings>().SingleInstance();
    }
}
