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

        /// <summary>
        /// Registers the renderer for each overlay type. An As registration is the default picked
        /// when the interface is resolved without a key. A Keyed registration is found only by
        /// asking for that key.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ActiveHandlingIndicator.ActiveHandlingIndicatorOverlayRenderer>().
                As<IOverlayRenderer<IActiveHandlingOverlay>>();
            builder.RegisterType<AmbientAirTemperature.AmbientAirTemperatureOverlayRenderer>().
                As<IOverlayRenderer<IAmbientAirTemperatureOverlay>>();
            builder.RegisterType<DateTime.DateTimeOverlayRenderer>().
                As<IOverlayRenderer<IDateTimeOverlay>>();
            // Both speed renderers share one interface and differ only by key. A caller must name
            // the key, because neither is the unkeyed default.
            builder.RegisterType<SportDigitalVehicleSpeed.SportDigitalVehicleSpeedOverlayRenderer>().
                Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedSport);
            builder.RegisterType<TimingDigitalVehicleSpeed.TimingDigitalVehicleSpeedOverlayRenderer>().
                Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedTiming);
            builder.RegisterType<ElapsedTime.ElapsedTimeOverlayRenderer>().
                As<IOverlayRenderer<IElapsedTimeOverlay>>();
            // This is the unkeyed default for this interface. The keyed variant below does not
            // replace it, because keyed and unkeyed lookups are kept apart.
            builder.RegisterType<ForcesBrakeAndThrottle.ForcesBrakeAndThrottleOverlayRenderer>().
                As<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<OnTrackPassengerForcesBrakeAndThrottle.OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>(OverlayRendererKeys.GMForcesBrakeAndThrottleOnTrackPassenger).
                WithAttributeFiltering();
            builder.RegisterType<FrictionBubble.FrictionBubbleOverlayRenderer>().
                As<IOverlayRenderer<IFrictionBubbleOverlay>>();
            builder.RegisterType<Gear.GearOverlayRenderer>().
                As<IOverlayRenderer<IGearOverlay>>();
            builder.RegisterType<LapTime.LapTimeOverlayRenderer>().
                As<IOverlayRenderer<ILapTimeOverlay>>();
            builder.RegisterType<PerformanceTimers.PerformanceTimersOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimersOverlay>>();
            builder.RegisterType<PerformanceTimersComposite.PerformanceTimersCompositeOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimersCompositeOverlay>>();
            builder.RegisterType<PerformanceTractionMode.PerformanceTractionModeOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTractionModeOverlay>>();
            builder.RegisterType<Tacho.TachoOverlayRenderer>().
                As<IOverlayRenderer<ITachoEngineStartStopOverlay>>();
            builder.RegisterType<TextualG.TextualGOverlayRenderer>().
                As<IOverlayRenderer<IForcesMagnitudeOverlay>>();
            builder.RegisterType<SteeringAngle.SteeringAngleOverlayRenderer>().
                As<IOverlayRenderer<ISteeringAngleOverlay>>();
            // The two time-delta renderers, like the brake and throttle pairs below, are told
            // apart only by key. Adding an As registration here would create a default that these
            // keys do not give.
            builder.RegisterType<TimeDeltaIndicator.TimeDeltaIndicatorRenderer>().
                Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaIndicator);
            builder.RegisterType<TimeDeltaTextual.TimeDeltaTextualRenderer>().
                Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaTextual);
            builder.RegisterType<TimingBrake.TimingBrakeOverlayRenderer>().
                Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeTiming);
            builder.RegisterType<SportBrake.SportBrakeOverlayRenderer>().
                Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeSport);
            builder.RegisterType<TimingThrottle.TimingThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleTiming);
            builder.RegisterType<SportThrottle.SportThrottleOverlayRenderer>().
                Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleSport);
            builder.RegisterType<Odometer.OdometerOverlayRenderer>().
                As<IOverlayRenderer<IOdometerOverlay>>();
            builder.RegisterType<PerformanceTimer.PerformanceTimerOverlayRenderer>().
                As<IOverlayRenderer<IPerformanceTimerOverlay>>();
            builder.RegisterType<TrackMap.TrackMapOverlayRenderer>().
                As<IOverlayRenderer<ITrackMapOverlay>>();
            builder.RegisterType<DriveMode.DriveModeOverlayRenderer>().
                As<IOverlayRenderer<IDriveModeOverlay>>();

            // These composite renderers are built from other keyed renderers, so each needs
            // attribute filtering to receive the right variant of each part.
            builder.RegisterType<SportTop.SportTopOverlayRenderer>().
                As<IOverlayRenderer<ISportTopOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<TimingBottom.TimingBottomOverlayRenderer>().
                As<IOverlayRenderer<ITimingBottomOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<TimingTop.TimingTopOverlayRenderer>().
                As<IOverlayRenderer<ITimingTopOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<TrackSportBottom.TrackSportBottomOverlayRenderer>().
                As<IOverlayRenderer<IVelratorTrackSportBottomOverlay>>().
                WithAttributeFiltering();
            builder.RegisterType<TrackTop.TrackTopOverlayRenderer>().
                As<IOverlayRenderer<ITrackTopOverlay>>().
                WithAttributeFiltering();
        }
    }
}
