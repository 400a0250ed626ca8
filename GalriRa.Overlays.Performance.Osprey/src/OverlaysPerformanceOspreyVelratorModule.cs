/*
 * Tells Autofac which renderer type to build for each Velrator overlay interface by registering
 * every renderer as an IOverlayRenderer of that interface. Where several renderers serve one
 * interface, as with vehicle speed, brake, throttle, time delta and forces, at least one of them
 * is registered under a key from OverlayRendererKeys. A consumer picks a style by that key.
 * Renderers registered with WithAttributeFiltering have KeyFilter attributes on their constructor
 * parameters honored when Autofac builds them. No lifetime is set, so Autofac's default of a new
 * instance per dependency applies to all of them.
 */
using Autofac;
using Autofac.Features.AttributeFilters;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Velrator;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Overlays.Performance.Osprey
{
    [ExcludeFromCodeCoverage]
    public class OverlaysPerformanceOspreyVelratorModule : Module
    {
        public OverlaysPerformanceOspreyVelratorModule()
        {
        }

        protected override void Load(ContainerBuilder builder)
        {
            // Autofac's Module.Load has an empty body, so this call adds no registrations itself.
            base.Load(builder);

            // Plain As registrations make a renderer the unkeyed service for its interface. If the
            // same service is registered again elsewhere in the container, Autofac resolves the
            // last registration by default.
            builder.RegisterType<Renderers.Velrator.ActiveHandlingIndicator.ActiveHandlingIndicatorOverlayRenderer>().
                As<IOverlayRenderer<IActiveHandlingOverlay>>();
            builder.RegisterType<Renderers.Velrator.AmbientAirTemperature.AmbientAirTemperatureOverlayRenderer>().
                As<IOverlayRenderer<IAmbientAirTemperatureOverlay>>();
            builder.RegisterType<Renderers.Velrator.DateTime.DateTimeOverlayRenderer>().
                As<IOverlayRenderer<IDateTimeOverlay>>();
            // Both vehicle-speed renderers are registered only with keys. Among these
            // registrations, there is no unkeyed IOverlayRenderer<IVehicleSpeedOverlay>, so
            // callers must resolve it by the sport or timing key.
            builder.RegisterType<Renderers.Velrator.SportDigitalVehicleSpeed.SportDigitalVehicleSpeedOverlayRenderer>().
                Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedSport);
            builder.RegisterType<Renderers.Velrator.TimingDigitalVehicleSpeed.TimingDigitalVehicleSpeedOverlayRenderer>().
                Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedTiming);
            builder.RegisterType<Renderers.Velrator.ElapsedTime.ElapsedTimeOverlayRenderer>().
                As<IOverlayRenderer<IElapsedTimeOverlay>>();
            // This renderer is the unkeyed default for IForcesBrakeAndThrottleOverlay. The
            // on-track passenger variant below is reachable only through its key. Each enables
            // attribute filtering on its own registration.
            builder.RegisterType<Renderers.Velrator.ForcesBrakeAndThrottle.ForcesBrakeAndThrottleOverlayRenderer>().
                As<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<Renderers.Velrator.OnTrackPassengerForcesBrakeAndThrottle.OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>(OverlayRendererKeys.GMForcesBrakeAndThrottleOnTrackPassenger).
                WithAttributeFiltering();
            builder.RegisterType<Renderers.Velrator.FrictionBubble.FrictionBubbleOverlayRenderer>().
                As<IOverlayRenderer<IFrictionBubbleOverlay>>();
            builder.RegisterType<Renderers.Velrator.Gear.GearOverlayRenderer>().
                As<IOverlayRenderer<IGearOverlay>>();
            builder.RegisterType<Renderers.Velrator.LapTime.LapTimeOverlayRenderer>().
                As<IOverlayRenderer<ILapTimeOverlay>>();
            // The PerformanceTimers and PerformanceTimersComposite renderers serve two different
            // overlay interfaces, so neither replaces the other.
            builder.RegisterType<Renderers.Velrator.PerformanceTimers.PerformanceTimersOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimersOverlay>>();
            builder.RegisterType<Renderers.Velrator.PerformanceTimersComposite.PerformanceTimersCompositeOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimersCompositeOverlay>>();
            builder.RegisterType<Renderers.Velrator.PerformanceTractionMode.PerformanceTractionModeOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTractionModeOverlay>>();
            // The Tacho renderer is registered for ITachoEngineStartStopOverlay, so look up tacho
            // rendering under that interface.
            builder.RegisterType<Renderers.Velrator.Tacho.TachoOverlayRenderer>().
                As<IOverlayRenderer<ITachoEngineStartStopOverlay>>();
            // The TextualG renderer serves IForcesMagnitudeOverlay rather than an interface named
            // after it.
            builder.RegisterType<Renderers.Velrator.TextualG.TextualGOverlayRenderer>().
                As<IOverlayRenderer<IForcesMagnitudeOverlay>>();
            builder.RegisterType<Renderers.Velrator.SteeringAngle.SteeringAngleOverlayRenderer>().
                As<IOverlayRenderer<ISteeringAngleOverlay>>();
            // The indicator and textual time-delta renderers share ITimeDeltaOverlay and differ
            // only by key.
            builder.RegisterType<Renderers.Velrator.TimeDeltaIndicator.TimeDeltaIndicatorRenderer>().
                Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaIndicator);
            builder.RegisterType<Renderers.Velrator.TimeDeltaTextual.TimeDeltaTextualRenderer>().
                Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaTextual);
            // Brake and throttle each have a timing and a sport renderer under separate keys. The
            // key a consumer requests decides which style is drawn.
            builder.RegisterType<Renderers.Velrator.TimingBrake.TimingBrakeOverlayRenderer>().
                Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeTiming);
            builder.RegisterType<Renderers.Velrator.SportBrake.SportBrakeOverlayRenderer>().
                Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeSport);
            builder.RegisterType<Renderers.Velrator.TimingThrottle.TimingThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleTiming);
            builder.RegisterType<Renderers.Velrator.SportThrottle.SportThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleSport);
            builder.RegisterType<Renderers.Velrator.Odometer.OdometerOverlayRenderer>().
                As<IOverlayRenderer<IOdometerOverlay>>();
            // This singular PerformanceTimer renderer is separate from the PerformanceTimers
            // registration above and serves IPerformanceTimerOverlay.
            builder.RegisterType<Renderers.Velrator.PerformanceTimer.PerformanceTimerOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimerOverlay>>();
            builder.RegisterType<Renderers.Velrator.TrackMap.TrackMapOverlayRenderer>().
                As<IOverlayRenderer<ITrackMapOverlay>>();
            builder.RegisterType<Renderers.Velrator.DriveMode.DriveModeOverlayRenderer>().
                As<IOverlayRenderer<IDriveModeOverlay>>();

            // The sport, timing and track top and bottom renderers are all registered with
            // WithAttributeFiltering. Any constructor parameter marked with KeyFilter then
            // resolves against the keyed registrations in the container instead of the unkeyed
            // default.
            builder.RegisterType<Renderers.Velrator.SportTop.SportTopOverlayRenderer>().
                As<IOverlayRenderer<ISportTopOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<Renderers.Velrator.TimingBottom.TimingBottomOverlayRenderer>().
                As<IOverlayRenderer<ITimingBottomOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<Renderers.Velrator.TimingTop.TimingTopOverlayRenderer>().
                As<IOverlayRenderer<ITimingTopOverlay>>().
                WithAttributeFiltering();
            // IVelratorTrackSportBottomOverlay is the one overlay interface here carrying the
            // Velrator prefix.
            builder.RegisterType<Renderers.Velrator.TrackSportBottom.TrackSportBottomOverlayRenderer>().
                As<IOverlayRenderer<IVelratorTrackSportBottomOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<Renderers.Velrator.TrackTop.TrackTopOverlayRenderer>().
                As<IOverlayRenderer<ITrackTopOverlay>>().
                WithAttributeFiltering();
        }
    }
}
