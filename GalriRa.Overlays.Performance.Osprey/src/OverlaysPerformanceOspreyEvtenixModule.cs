/*
 * Registers the Evtenix overlay models and the overlay renderers with Autofac, binding each
 * renderer to IOverlayRenderer<T> for the overlay interface T it draws. Most renderers are default
 * registrations, so a plain request for IOverlayRenderer<T> returns them. Where one overlay
 * interface has more than one look (speed, time delta, brake and throttle in sport or timing
 * style), the renderers are registered under OverlayRendererKeys values instead and can be reached
 * only by key. No registration here sets a lifetime, so Autofac builds a new instance on every
 * resolution.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Autofac.Features.AttributeFilters;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common;
using GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Evtenix;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.ActiveHandlingIndicator;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.PerformanceTractionMode;
using GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TimeDeltaIndicator;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.AmbientAirTemperature;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ChargeIndicator;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DateTime;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DigitalVehicleSpeed;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DriveMode;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ElapsedTime;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ElectricVehiclePowerGauge;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.ForcesBrakeAndThrottle;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.FrictionBubble;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Gear;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.HybridPowertrain;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.LapTime;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Odometer;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.OnTrackPassengerForcesBrakeAndThrottle;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimer;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimers;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.PerformanceTimersComposite;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportBrake;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportThrottle;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SportTop;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.SteeringAngle;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Tacho;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TextualG;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimeDeltaTextual;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingBottom;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingBrake;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingThrottle;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingTop;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackMap;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackSportBottom;
using GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackTop;

namespace GalriRa.Overlays.Performance.Osprey;

[ExcludeFromCodeCoverage]
public class OverlaysPerformanceOspreyEvtenixModule :
    Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);

        // This module registers only these four overlay models; interfaces such as
        // IActiveHandlingOverlay, which the renderers below serve, are registered in
        // OverlaysPerformanceOspreyModule.
        builder.RegisterType<ChargeIndicatorOverlay>().As<IChargeIndicatorOverlay>();
        builder.RegisterType<ElectricVehiclePowerGaugeOverlay>().As<IElectricVehiclePowerGaugeOverlay>();
        builder.RegisterType<HybridPowertrainOverlay>().As<IHybridPowertrainOverlay>();
        builder.RegisterType<EvtenixTimingBottomOverlay>().As<IEvtenixTimingBottomOverlay>();

        // renderers
        builder.RegisterType<ActiveHandlingIndicatorOverlayRenderer>().As<IOverlayRenderer<IActiveHandlingOverlay>>();
        builder.RegisterType<AmbientAirTemperatureOverlayRenderer>().As<IOverlayRenderer<IAmbientAirTemperatureOverlay>>();
        builder.RegisterType<ChargeIndicatorOverlayRenderer>().As<IOverlayRenderer<IChargeIndicatorOverlay>>();
        builder.RegisterType<DateTimeOverlayRenderer>().As<IOverlayRenderer<IDateTimeOverlay>>();

        // The same renderer type is registered twice under two keys, which gives two separate
        // registrations: the Sport key and the Timing key each yield a
        // DigitalVehicleSpeedOverlayRenderer, and a plain unkeyed request for
        // IOverlayRenderer<IVehicleSpeedOverlay> finds neither of them.
        builder.RegisterType<DigitalVehicleSpeedOverlayRenderer>()
            .Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedSport);

        builder.RegisterType<DigitalVehicleSpeedOverlayRenderer>()
            .Keyed<IOverlayRenderer<IVehicleSpeedOverlay>>(OverlayRendererKeys.GMDigitalVehicleSpeedTiming);

        builder.RegisterType<ElapsedTimeOverlayRenderer>().As<IOverlayRenderer<IElapsedTimeOverlay>>();
        builder.RegisterType<ElectricVehiclePowerGaugeOverlayRenderer>().As<IOverlayRenderer<IElectricVehiclePowerGaugeOverlay>>();
        // This is the unkeyed default for IOverlayRenderer<IForcesBrakeAndThrottleOverlay>;
        // WithAttributeFiltering makes Autofac honour KeyFilter attributes on this renderer's
        // constructor parameters, so such a parameter gets the registration with that key.
        builder.RegisterType<ForcesBrakeAndThrottleOverlayRenderer>()
            .WithAttributeFiltering()
            .As<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>();

        // This registration shares its service type with the one above but is keyed, so it does
        // not replace that default: an unkeyed request still gets
        // ForcesBrakeAndThrottleOverlayRenderer, and only a request with
        // GMForcesBrakeAndThrottleOnTrackPassenger gets this renderer.
        builder.RegisterType<OnTrackPassengerForcesBrakeAndThrottleOverlayRenderer>()
            .WithAttributeFiltering()
            .Keyed<IOverlayRenderer<IForcesBrakeAndThrottleOverlay>>(OverlayRendererKeys.GMForcesBrakeAndThrottleOnTrackPassenger);

        builder.RegisterType<FrictionBubbleOverlayRenderer>().As<IOverlayRenderer<IFrictionBubbleOverlay>>();
        builder.RegisterType<GearOverlayRenderer>().As<IOverlayRenderer<IGearOverlay>>();
        builder.RegisterType<HybridPowertrainOverlayRenderer>().As<IOverlayRenderer<IHybridPowertrainOverlay>>();
        builder.RegisterType<LapTimeOverlayRenderer>().As<IOverlayRenderer<ILapTimeOverlay>>();
        builder.RegisterType<PerformanceTimersOverlayRenderer>().As<IOverlayRenderer<IPerformanceTimersOverlay>>();
        builder.RegisterType<PerformanceTimersCompositeOverlayRenderer>().As<IOverlayRenderer<IPerformanceTimersCompositeOverlay>>();
        builder.RegisterType<PerformanceTractionModeOverlayRenderer>().As<IOverlayRenderer<IPerformanceTractionModeOverlay>>();
        builder.RegisterType<TachoOverlayRenderer>().As<IOverlayRenderer<ITachoEngineStartStopOverlay>>();
        // The textual G renderer is bound to IForcesMagnitudeOverlay, so an unkeyed request for a
        // forces-magnitude renderer returns it.
        builder.RegisterType<TextualGOverlayRenderer>().As<IOverlayRenderer<IForcesMagnitudeOverlay>>();
        builder.RegisterType<SteeringAngleOverlayRenderer>().As<IOverlayRenderer<ISteeringAngleOverlay>>();

        // Both time delta renderers share IOverlayRenderer<ITimeDeltaOverlay> and are keyed only,
        // with no default, so a consumer must name GMTimeDeltaIndicator or GMTimeDeltaTextual to
        // get one.
        builder.RegisterType<TimeDeltaIndicatorRenderer>()
            .Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaIndicator);

        builder.RegisterType<TimeDeltaTextualRenderer>()
            .Keyed<IOverlayRenderer<ITimeDeltaOverlay>>(OverlayRendererKeys.GMTimeDeltaTextual);

        // Brake and throttle follow the same keyed-only pattern, with a Timing and a Sport variant
        // for each service. An unkeyed request for either service finds no registration in this
        // module.
        builder.RegisterType<TimingBrakeOverlayRenderer>()
            .Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeTiming);

        builder.RegisterType<SportBrakeOverlayRenderer>()
            .Keyed<IOverlayRenderer<IBrakePositionOverlay>>(OverlayRendererKeys.GMBrakeSport);

        builder.RegisterType<TimingThrottleOverlayRenderer>()
            .Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleTiming);

        builder.RegisterType<SportThrottleOverlayRenderer>()
            .Keyed<IOverlayRenderer<IThrottlePositionOverlay>>(OverlayRendererKeys.GMThrottleSport);

        builder.RegisterType<OdometerOverlayRenderer>().As<IOverlayRenderer<IOdometerOverlay>>();
        builder.RegisterType<PerformanceTimerOverlayRenderer>().As<IOverlayRenderer<IPerformanceTimerOverlay>>();
        builder.RegisterType<TrackMapOverlayRenderer>().As<IOverlayRenderer<ITrackMapOverlay>>();
        builder.RegisterType<DriveModeOverlayRenderer>().As<IOverlayRenderer<IDriveModeOverlay>>();

        // The composite top and bottom renderers all use attribute filtering, which lets KeyFilter
        // attributes on their constructors select keyed renderers such as the Sport or Timing
        // brake and throttle ones. Without it, such parameters would be resolved unkeyed, and the
        // keyed-only services above could not be found that way.
        builder.RegisterType<SportTopOverlayRenderer>()
            .WithAttributeFiltering()
            .As<IOverlayRenderer<ISportTopOverlay>>();

        // This one is registered for the Evtenix timing bottom interface, not
        // ITimingBottomOverlay. A request for the generic timing bottom renderer is not served
        // here.
        builder.RegisterType<TimingBottomOverlayRenderer>()
            .WithAttributeFiltering()
            .As<IOverlayRenderer<IEvtenixTimingBottomOverlay>>();

        builder.RegisterType<TimingTopOverlayRenderer>()
            .WithAttributeFiltering()
            .As<IOverlayRenderer<ITimingTopOverlay>>();

        // Bound to IEvtenixTrackSportBottomOverlay. The Velrator bottom overlay that the other
        // module registers gets no renderer from this module.
        builder.RegisterType<TrackSportBottomOverlayRenderer>()

            .WithAttributeFiltering()
            .As<IOverlayRenderer<IEvtenixTrackSportBottomOverlay>>();

        builder.RegisterType<TrackTopOverlayRenderer>()
            .WithAttributeFiltering()
            .As<IOverlayRenderer<ITrackTopOverlay>>();


    }
}
