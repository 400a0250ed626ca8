/*
 * Registers the overlay layout container factory with Autofac as one shared instance.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using GalriRa.Overlays.Performance.Common.Containers;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Common
{
    /// <summary>
    /// Describes which services to be registered by Autofac.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class OverlaysPerformanceOverlayLayoutContainersModule : Module
    {
        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            // Stops with an exception on a null builder before any registration is attempted.
            _ = builder.ThrowIfNull();
            // With SingleInstance, every resolution returns the same factory object.
            _ = builder.RegisterType<OverlayLayoutContainerFactory>().As<IOverlayLayoutContainerFactory>().SingleInstance();
        }
    }
}
