using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
#if WINDOWS
using Microsoft.UI.Xaml.Input;
#endif
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace GalriRa.UI.Controls.Canvas;

/// <summary>
/// Hosts a SkiaSharp view, CPU or GL, as its content and forwards painting through a canvas
/// abstraction. The inner view is created lazily once the control has a parent and is swapped
/// whenever acceleration changes.
/// </summary>
public class CanvasView : ContentView, IDisposable
{
    #region Fields

    private bool m_isDisposed;

    private readonly CanvasFromSKCanvasFactory m_canvasFactory;
    private readonly Func<ISKCanvasView> m_viewFactory;
    private readonly Func<ISKGlView> m_acceleratedViewFactory;

    #endregion

    /// <summary>
    /// Event raised when the view is ready to be drawn.
    /// </summary>
    public event EventHandler<PaintEventArgs> Paint;

    /// <summary>
    /// Event raised when the view has been scrolled.
    /// </summary>
    public event EventHandler<MouseScrollEventArgs> MouseWheelScrolled;


    /// <summary>
    /// Initializes a new instance of the <see cref="CanvasView"/> class.
    /// </summary>
    public CanvasView()
    {
        // All three factories come from the MAUI dependency service, so they must be registered
        // before any CanvasView is constructed.
        m_canvasFactory = DependencyService.Resolve<CanvasFromSKCanvasFactory>();
        m_viewFactory = DependencyService.Resolve<Func<ISKCanvasView>>();
        m_acceleratedViewFactory = DependencyService.Resolve<Func<ISKGlView>>();
    }


    #region Properties

    public static readonly BindableProperty IgnorePixelScalingProperty = BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(CanvasView), false, BindingMode.TwoWay, propertyChanged: (o, _, newValue) => ((CanvasView)o).OnIgnorePixelScalingChanged((bool)newValue));

    /// <summary>
    /// Throws until OnParentSet has created the inner view.
    /// </summary>
    public Microsoft.Maui.Graphics.Size CanvasSize => (Content ?? throw new InvalidOperationException("Canvas is not available as it has not been attached to a layout yet.")).CanvasSize.ToMauiSize();

    internal ISKView Content
    {
        get => base.Content as ISKView;
        private set => base.Content = value as View;
    }

    /// <summary>
    /// Gets or sets whether the underlying display should be ignoring pixel scaling and work with raw pixels.
    /// </summary>
    public bool IgnorePixelScaling
    {
        get => (bool)GetValue(IgnorePixelScalingProperty);
        set => SetValue(IgnorePixelScalingProperty, value);
    }

    public static readonly BindableProperty IsHardwareAcceleratedProperty = BindableProperty.Create(nameof(IsHardwareAccelerated), typeof(bool), typeof(CanvasView), false, BindingMode.TwoWay, propertyChanged: (o, _, newValue) => ((CanvasView)o).OnHardwareAccelerationChanged((bool)newValue));

    /// <summary>
    /// Whether to use a GPU or a CPU to render the view.
    /// </summary>
    public bool IsHardwareAccelerated
    {
        get => (bool)GetValue(IsHardwareAcceleratedProperty);
        set => SetValue(IsHardwareAcceleratedProperty, value);
    }

    #endregion


    #region Methods

    /// <inheritdoc/>
    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Only builds the view the first time, so re-parenting keeps the existing inner view and
        // its handlers.
        if (Content is null)
        {
            RebuildView(IsHardwareAccelerated);
        }
    }

    public void InvalidateSurface()
    {
        Content?.InvalidateSurface();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!m_isDisposed)
        {
            if (disposing)
            {
                m_isDisposed = true;
                // Detaches handlers and drops the content without building a replacement.
                RebuildView(replace: false);
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Fired when the hardware acceleration is changed.
    /// </summary>
    /// <param name="accelerated">Whether hardware acceleration is used to draw the view.</param>
    private void OnHardwareAccelerationChanged(bool accelerated)
    {
        // Before a parent exists, OnParentSet builds the view using the current flag, so there is
        // nothing to rebuild yet.
        if (Parent is not null)
        {
            RebuildView(accelerated);
        }
    }

    /// <summary>
    /// Fired when the pixel ignore is changed.
    /// </summary>
    /// <param name="ignorePixelScaling">Whether pixels are ignored to draw the view.</param>
    private void OnIgnorePixelScalingChanged(bool ignorePixelScaling)
    {
        if (Content is not null)
        {
            Content.IgnorePixelScaling = ignorePixelScaling;
        }
    }

    private void RebuildView(bool isHardwareAccelerated = false, bool replace = true)
    {
        // Handlers are removed from the old view before it is dropped so it stops calling into
        // this control.
        var previousView = Content;

        if (previousView is not null)
        {
            switch (previousView)
            {
                case ISKGlView glView:
                    glView.PaintSurface -= Content_PaintSurface_Gl;
                    break;
                case ISKCanvasView canvasView:
                    canvasView.PaintSurface -= Content_PaintSurface;
                    break;
            }

            if (previousView is SKCanvasViewWrapper @wrapper)
            {
                @wrapper.HandlerChanged -= SkCanvasView_HandlerChanged;
            }

            Content = null;
        }

        if (replace)
        {
            ISKView newView;

            if (isHardwareAccelerated)
            {
                var acceleratedView = m_acceleratedViewFactory.Invoke();
                acceleratedView.PaintSurface += Content_PaintSurface_Gl;
                newView = acceleratedView;
            }
            else
            {
                var view = m_viewFactory.Invoke();
                view.PaintSurface += Content_PaintSurface;
                newView = view;
            }

            if (newView is SKCanvasViewWrapper @newWrapper)
            {
                @newWrapper.HandlerChanged += SkCanvasView_HandlerChanged;
            }

            // The new view copies the current setting, so IgnorePixelScaling survives an
            // acceleration switch.
            newView.IgnorePixelScaling = IgnorePixelScaling;
            Content = newView;
        }
    }

    private void SkCanvasView_HandlerChanged(object sender, EventArgs e)
    {
        // The wheel hook needs the native Windows SKXamlCanvas, which only exists after the
        // handler is attached, so this is the earliest point to subscribe. Only the CPU wrapper
        // reaches here.
#if WINDOWS
        if (Content is SKCanvasViewWrapper @skCanvasView && @skCanvasView.Handler?.PlatformView is SkiaSharp.Views.Windows.SKXamlCanvas view)
        {
            view.PointerWheelChanged += (s, a) =>
            {
                // The Windows wheel delta, commonly 120 per notch, is passed on unchanged.
                var wheelDelta = a.GetCurrentPoint(view).Properties.MouseWheelDelta;
                MouseWheelScrolled?.Invoke(sender, new MouseScrollEventArgs(wheelDelta));
            };
        }
#endif
    }

    private void Content_PaintSurface(object sender, SkiaSharp.Views.Maui.SKPaintSurfaceEventArgs e) => InvokePaint(e.Surface);

    private void Content_PaintSurface_Gl(object sender, SkiaSharp.Views.Maui.SKPaintGLSurfaceEventArgs e) => InvokePaint(e.Surface);

    private void InvokePaint(SKSurface surface)
    {
        if (Paint is not null)
        {
            var skCanvas = surface.Canvas;

            // The wrapper is disposed right after the handlers return, so handlers must not keep
            // PaintEventArgs.Canvas beyond the event.
            using (var canvasWrapper = m_canvasFactory.Invoke(skCanvas))
            {
                var eventArgs = new PaintEventArgs(canvasWrapper);
                Paint.Invoke(this, eventArgs);
            }
        }
    }

    #endregion
}

public class PaintEventArgs : EventArgs
{
    #region Properties

    public ICanvas Canvas { get; }

    #endregion


    public PaintEventArgs(ICanvas canvas)
    {
        Canvas = canvas;
    }
}

public class MouseScrollEventArgs : EventArgs
{
    public int Delta { get; }

    public MouseScrollEventArgs(int delta)
    {
        Delta = delta;
    }
}

[ExcludeFromCodeCoverage]
internal class SKCanvasViewWrapper : SKCanvasView, ISKCanvasView
{
    #region Properties

    event EventHandler<SkiaSharp.Views.Maui.SKPaintSurfaceEventArgs> ISKCanvasView.PaintSurface
    {
        add => base.PaintSurface += value;
        remove => base.PaintSurface -= value;
    }

    bool ISKView.IgnorePixelScaling
    {
        get => base.IgnorePixelScaling;
        set => base.IgnorePixelScaling = value;
    }

    #endregion
}

[ExcludeFromCodeCoverage]
internal class SKGLViewWrapper : SkiaSharp.Views.Maui.Controls.SKGLView, ISKGlView
{
    #region Properties

    /// <summary>
    /// Stored only; it is not passed on to the GL view's own pixel scaling.
    /// </summary>
    public bool IgnorePixelScaling { get; set; }

    event EventHandler<SkiaSharp.Views.Maui.SKPaintGLSurfaceEventArgs> ISKGlView.PaintSurface
    {
        add => base.PaintSurface += value;
        remove => base.PaintSurface -= value;
    }

    SKSize ISKView.CanvasSize => base.CanvasSize;

    #endregion


    #region Methods

    void ISKView.InvalidateSurface()
    {
        base.InvalidateSurface();
    }

    #endregion
}
