/*
 * Registers the overlay types defined alongside this module, plus a string provider, with Autofac
 * so that each is resolved through its interface rather than its concrete type.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;

namespace GalriRa.Overlays.Performance.Common
{
    /// <summary>
    /// Describes which services to be registered by Autofac.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class OverlaysPerformanceCommonModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // No lifetime is set here, so Autofac's default applies: each resolution of an overlay
            // interface creates a new instance, and overlays do not share channel state.
            _ = builder.RegisterType<BrakePositionOverlay>().As<IBrakePositionOverlay>();
            _ = builder.RegisterType<FrictionBubbleOverlay>().As<IFrictionBubbleOverlay>();
            _ = builder.RegisterType<GearOverlay>().As<IGearOverlay>();
            _ = builder.RegisterType<SteeringAngleOverlay>().As<ISteeringAngleOverlay>();
            _ = builder.RegisterType<TachoOverlay>().As<ITachoOverlay>();
            _ = builder.RegisterType<ThrottlePositionOverlay>().As<IThrottlePositionOverlay>();
            _ = builder.RegisterType<TimeDeltaOverlay>().As<ITimeDeltaOverlay>();
            _ = builder.RegisterType<TrackMapOverlay>().As<ITrackMapOverlay>();
            _ = builder.RegisterType<VehicleSpeedOverlay>().As<IVehicleSpeedOverlay>();

            // DefaultStringProvider returns null for every key, so consumers of
            // ITranslatedStringProvider get no translations unless a later registration overrides
            // this one.
            _ = builder.RegisterType<DefaultStringProvider>().As<ITranslatedStringProvider>();
        }
    }
}
