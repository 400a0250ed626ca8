/*
 * Registers the three overlay providers in the Autofac container. Each is registered as a single
 * shared instance behind its overlays interface, so every resolution within a container returns
 * the same object.
 */
namespace GalriRa.Apps.Overlays;

using Autofac;

using Apps.Overlays.Providers;

using GalriRa.Overlays;
using GalriRa.Overlays.Performance.Common.Providers;

[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
public class AppsOverlaysModule : Module
{
    protected override void Load( ContainerBuilder builder )
    {
        base.Load( builder );

        // Being singletons, these providers hold on to the session, calculator and service
        // injected when each is first resolved.
        builder.RegisterType<OverlaysUnitSchemeProvider>()
               .As<IOverlaysUnitSchemeProvider>()
               .SingleInstance();

        builder.RegisterType<PrimaryTimeRegionProvider>()
               .As<IPrimaryTimeRegionProvider>()
               .SingleInstance();

        builder.RegisterType<TrackProvider>()
               .As<ITrackProvider>()
               .SingleInstance();
    }
}
