/*
 * An overlay paired with its renderer, layout properties and a protected bitmap: Initialize sizes
 * it from the container, RenderIfDirty redraws into the bitmap when marked dirty, and RenderCount
 * counts renders. The generic form narrows Overlay and Renderer to the concrete overlay type.
 */
using GalriRa.Drawing;
using Qualefen.Threading;
using System;
using System.Drawing;

namespace GalriRa.Overlays.Layout
{
    public interface IRenderedOverlay : IDisposable
    {
        void Initialize(Size containerDims);
        void RenderIfDirty();

        int Width { get; }
        int Height { get; }

        IOverlay Overlay { get; }
        IDisposableProtectedResource<IBitmap> Bitmap { get; }

        IOverlayLayoutProperties LayoutProperties { get; }
        IOverlayRenderer Renderer { get; }

        long RenderCount { get; }
        bool IsDirty { get; }
    }

    public interface IRenderedOverlay<TOverlay> :
        IRenderedOverlay
        where TOverlay : class, IOverlay
    {
        TOverlay Overlay { get; }
        IOverlayRenderer<TOverlay> Renderer { get; }
    }
}
