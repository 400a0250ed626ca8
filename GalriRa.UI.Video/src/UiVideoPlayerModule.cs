using Autofac;
using Microsoft.Maui.Hosting;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Video;

[ExcludeFromCodeCoverage]
public class UIVideoPlayerModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        builder.RegisterType<VideoSourceFactory>().As<IVideoSourceFactory>().SingleInstance();
        // Not a single instance, so each resolve gets its own controller with its own cancellation
        // state.
#if WINDOWS
        builder.RegisterType<MediaPlayerSyncController>().As<IMediaPlayerSyncController>();
#endif
    }

    /// <summary>
    /// Must be called during MAUI startup, or VideoPlayer has no native handler.
    /// </summary>
    public static void ConfigureMauiHandlers(IMauiHandlersCollection handlers)
    {
#if WINDOWS
        handlers.AddHandler(typeof(Controls.VideoPlayer), typeof(Controls.VideoPlayerHandler));
#endif
    }
}
