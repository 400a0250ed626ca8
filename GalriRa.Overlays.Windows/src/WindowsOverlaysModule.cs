using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Windows.Layout;
using Autofac;

namespace GalriRa.Overlays.Windows
{
    public class WindowsOverlaysModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // One factory per lifetime scope; the renderers it resolves come from that same scope.
            builder.RegisterType<RenderedOverlayFactory>()
                .As<IRenderedOverlayFactory>()
                .InstancePerLifetimeScope();

            // The export's compositor: unlike the preview's OverlayCompositor it never clears the
            // video frame under an overlay.
            builder.RegisterType<WindowsExportCompositor>();
        }
    }
}
