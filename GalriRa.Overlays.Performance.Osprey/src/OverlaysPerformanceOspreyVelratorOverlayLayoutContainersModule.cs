/*
 * Registers the Osprey layout container factory repository and the sport, track and timing layout
 * container factories with Autofac, each mapped to its interface as a single shared instance.
 */
using Autofac;
using GalriRa.Overlays.Performance.Osprey.Containers;
using GalriRa.Overlays.Performance.Osprey.Containers.Repositories;
using GalriRa.Overlays.Performance.Osprey.Containers.Velrator;
using Qualefen.Extensions;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Overlays.Performance.Osprey
{
    [ExcludeFromCodeCoverage]
    public class OverlaysPerformanceOspreyVelratorOverlayLayoutContainersModule :
        Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // ThrowIfNull runs on the builder before any registration is attempted.
            builder.ThrowIfNull(nameof(builder));

            // SingleInstance keeps one object per container, so every consumer resolving these
            // interfaces shares it along with any state it holds.
            builder.RegisterType<OspreyOverlayLayoutContainerFactoryRepository>().
                As<IOspreyOverlayLayoutContainerFactoryRepository>().
                SingleInstance();

            builder.RegisterType<SportOverlayLayoutContainerFactory>().
                As<ISportOverlayLayoutContainerFactory>().
                SingleInstance();

            builder.RegisterType<TrackOverlayLayoutContainerFactory>().
                As<ITrackOverlayLayoutContainerFactory>().
                SingleInstance();

            builder.RegisterType<TimingOverlayLayoutContainerFactory>().
                As<ITimingOverlayLayoutContainerFactory>().
                SingleInstance();
        }
    }
}
