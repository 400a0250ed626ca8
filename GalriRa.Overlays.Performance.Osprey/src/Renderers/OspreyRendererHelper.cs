/*
 * Opens a named embedded resource in the assembly that contains this code and passes the stream to
 * the picture factory. The stream is disposed when the method returns, so the factory must read it
 * during the Invoke call.
 */
using System.Reflection;
using GalriRa.Drawing;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers;

public static class OspreyRendererHelper
{
    public static Owned<IPicture> CreatePicture(PictureFactory pictureFactory, string name)
    {
        pictureFactory.ThrowIfNull();
        name.ThrowIfNullOrWhiteSpace();
        
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        
        return pictureFactory.Invoke(stream);
    }
}
