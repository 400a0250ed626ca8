/*
 * Exposes a VideoCompositor through IVideoCompositor and IMediaExtension by forwarding each member
 * call to one inner instance created in the constructor; the proxy adds no logic, so the required
 * call order and behavior are the inner compositor's.
 */
using System.Numerics;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.DirectX.Direct3D11;
using Windows.Media;
using Windows.Media.Effects;
using Windows.Media.MediaProperties;
using GalriRa.Overlays.Windows.WinRTComponent;

namespace GalriRa.Apex.WinRTBuild;

public sealed class VideoCompositorProxy : IVideoCompositor, IMediaExtension
{
    /// <summary>
    /// Readonly, so every forwarded call reaches the same instance for the proxy's lifetime.
    /// </summary>
    private readonly VideoCompositor m_videoCompositor;

    public VideoCompositorProxy()
    {
        m_videoCompositor = new VideoCompositor();
    }

    public bool TimeIndependent
    {
        get => m_videoCompositor.TimeIndependent;
    }

    public void SetEncodingProperties(
        VideoEncodingProperties backgroundProperties,
        IDirect3DDevice device)
    {
        m_videoCompositor.SetEncodingProperties(backgroundProperties, device);
    }

    public void CompositeFrame(CompositeVideoFrameContext context)
    {
        m_videoCompositor.CompositeFrame(context);
    }

    public void Close(MediaEffectClosedReason reason)
    {
        // The field still references the inner compositor after Close.
        m_videoCompositor.Close(reason);
    }

    public void DiscardQueuedFrames()
    {
        m_videoCompositor.DiscardQueuedFrames();
    }

    public void SetProperties(IPropertySet configuration)
    {
        m_videoCompositor.SetProperties(configuration);
    }
}
