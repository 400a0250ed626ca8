/*
 * Registers the Osprey layout container factories, and the repository over them, as single
 * instances, so every consumer in a container shares one object of each. The builder is passed to
 * ThrowIfNull before any registration is made.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using Qualefen.Extensions;
using GalriRa.Overlays.Performance.Osprey.Containers;
using GalriRa.Overlays.Performance.Osprey.Containers.Evtenix;
using GalriRa.Overlays.Performance.Osprey.Containers.Repositories;

namespace GalriRa.Overlays.Performance.Osprey;

[ExcludeFromCodeCoverage]
public class OverlaysPerformanceOspreyEvtenixOverlayLayoutContainersModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.ThrowIfNull(nameof(builder));
        builder.RegisterType<OspreyOverlayLayoutContainerFactoryRepository>().As<IOspreyOverlayLayoutContainerFactoryRepository>().SingleInstance();
        builder.RegisterType<SportOverlayLayoutContainerFactory>().As<ISportOverlayLayoutContainerFactory>().SingleInstance();
        builder.RegisterType<TrackOverlayLayoutContainerFactory>().As<ITrackOverlayLayoutContainerFactory>().SingleInstance();
        builder.RegisterType<TimingOverlayLayoutContainerFactory>().As<ITimingOverlayLayoutContainerFactory>().SingleInstance();
    }
}
