using GalriRa.Overlays.Windows.Pipeline;
using Autofac;

namespace GalriRa.Overlays.Windows
{
    public class WindowsOverlaysExportModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // A single VideoOverlayer per container, so every caller shares its frame time and
            // clip offset.
            builder.RegisterType<VideoOverlayer>()
                .As<IVideoOverlayer>()
                .SingleInstance();
        }
    }
}
