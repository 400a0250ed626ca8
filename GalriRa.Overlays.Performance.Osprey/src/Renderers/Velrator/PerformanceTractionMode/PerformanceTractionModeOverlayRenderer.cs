/*
 * Draws a single icon chosen by the overlay's integer mode. At construction, each icon listed in
 * IconPaths is read from an embedded resource stream and turned into a picture by the injected
 * factory. The pictures live as long as the renderer and are disposed together in Dispose.
 * RenderOverlay looks up the mode, scales the picture so its longer side fits the shorter side of
 * the clip bounds, draws it and restores the canvas. A mode with no entry draws nothing.
 */
using System.IO;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.PerformanceTractionMode;

public class PerformanceTractionModeOverlayRenderer : Layout.OverlayRendererBase<IPerformanceTractionModeOverlay>,
    IDisposable
{
    private Dictionary<int, string>? m_iconPaths;
    /// <summary>
    /// Keyed by mode and filled only by CreatePictures, so its keys match IconPaths.
    /// </summary>
    private readonly Dictionary<int, Owned<IPicture>> m_icons = new();
    private bool m_isDisposed;

    public PerformanceTractionModeOverlayRenderer(PictureFactory pictureFactory)
    {
        // IconPaths is virtual and is read here from the constructor, so a subclass override runs
        // before the subclass's own constructor body.
        CreatePictures(pictureFactory.ThrowIfNull());
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Returns when already disposed or when called with disposing false; otherwise it marks
        // the renderer disposed before releasing the icons.
        if (m_isDisposed | !disposing)
        {
            return;
        }

        m_isDisposed = true;

        foreach (var icon in m_icons)
        {
            icon.Value.Dispose();
        }
    }

    protected override void RenderOverlay(IPerformanceTractionModeOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull();
        canvas.ThrowIfNull();

        var clipRect = (RectangleF) canvas.GetDeviceClipBounds();
        // The shorter side of the clip bounds; the icon is fitted into a square of this size.
        var scale = Math.Min(clipRect.Width, clipRect.Height);

        canvas.Save();

        if (m_icons.TryGetValue(overlay.Mode, out var icon))
        {
            // Uses the longer of the picture's cull width and height, so scale / iconScale makes
            // the icon's longest side equal scale. Example: a 200 by 120 clip and a 50 by 40 cull
            // give 120 / 50 = 2.4.
            var iconScale = Math.Max(icon.Value.CullRect!.Value.Width, icon.Value.CullRect!.Value.Height);
            canvas.NormalizeBounds(clipRect.Location, scale / iconScale);
            DrawIcon(canvas, icon.Value);
        }

        canvas.Restore();
    }

    private static void DrawIcon(ICanvas canvas, IPicture icon)
    {
        canvas.DrawPicture(icon);
    }

    private void CreatePictures(PictureFactory pictureFactory)
    {
        // Each resource stream is disposed when its loop iteration ends, after the factory call
        // returns.
        foreach (var path in IconPaths)
        {
            using Stream imageData = Assembly
                .GetExecutingAssembly()
                .GetManifestResourceStream(path.Value)!;

            m_icons.Add(path.Key, pictureFactory(imageData));
        }
    }

    /// <summary>
    /// Built on first access and cached in m_iconPaths. Mode 6 has no entry, so it and any other
    /// unlisted value render nothing.
    /// </summary>
    protected virtual Dictionary<int, string> IconPaths =>
        m_iconPaths ??= new Dictionary<int, string>
        {
            { 1, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_wet_base_m.svg.picture" },
            { 2, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_dry_base_m.svg.picture" },
            { 3, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_sport_base_m.svg.picture" },
            { 4, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_race1_base_m.svg.picture" },
            { 5, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_race2_base_m.svg.picture" },
            { 7, "GalriRa.Overlays.Performance.Osprey.serialized.icn_ptm_pro_base_m.svg.picture" },
        };
}
