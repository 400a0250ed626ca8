/*
 * Registers VideoOverlayer as a single shared IVideoOverlayer. Its
 * OverlayCompositorFactory<ICanvas> parameter is built by wrapping Autofac's generated Func for
 * WindowsExportCompositor, so each export call creates a new export compositor for its layout
 * container.
 */
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Windows.Layout;
using GalriRa.Overlays.Windows.Pipeline;
using Autofac;

namespace GalriRa.Overlays.Windows
{
    public class WindowsOverlaysExportModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<VideoOverlayer>()
                .As<IVideoOverlayer>()
                .WithParameter(
                    (p, c) => p.ParameterType == typeof(OverlayCompositorFactory<ICanvas>),
                    (p, c) =>
                    {
                        // Frames are composed by WindowsExportCompositor (WindowsOverlaysModule).
                        var exportCompositorFactory = c.Resolve<Func<IOverlayLayoutContainer, WindowsExportCompositor>>();
                        // The Func is resolved once, when VideoOverlayer is built. Each call of
                        // the returned delegate creates a new compositor.
                        return new OverlayCompositorFactory<ICanvas>(container => exportCompositorFactory(container));
                    })
                .SingleInstance();
        }
    }
}
