/*
 * Shows an icon for the overlay's current drive mode. At construction it loads one picture for
 * each entry of IconPaths from embedded resources. At render it takes the first mode in that map
 * whose flag is set and draws its picture, scaled so the icon's 34-unit design size fills the
 * shorter side of the clip bounds. If no mode in the map matches, nothing is drawn. The owned
 * pictures are released on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Autofac.Features.OwnedInstances;
using Autofac.Util;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.DriveMode
{
    public class DriveModeOverlayRenderer : OverlayRendererBase<IDriveModeOverlay>, IDisposable
    {
        private const float s_iconSize = 34.0f;
        private readonly Dictionary<Overlays.DriveMode, Owned<IPicture>> m_icons = new Dictionary<Overlays.DriveMode, Owned<IPicture>>();
        private bool m_isDisposed;

        public DriveModeOverlayRenderer(PictureFactory pictureFactory)
        {
            pictureFactory.ThrowIfNull(nameof(pictureFactory));
            // CreatePictures reads the virtual IconPaths. A subclass override is therefore called
            // from this base constructor, before the subclass's own constructor has run.
            CreatePictures(pictureFactory);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                foreach (var entry in m_icons)
                {
                    // Disposing an Owned instance also ends the lifetime scope that produced the
                    // picture.
                    entry.Value.Dispose();
                }
            }
        }

        protected override void RenderOverlay(IDriveModeOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            // None has no entry in the icon map unless an override adds one, so falling through
            // leaves nothing to draw.
            var overlayMode = Overlays.DriveMode.None;

            // When several flags are set, the first one found wins, so the enumeration order of
            // IconPaths decides the icon.
            foreach (var value in IconPaths.Keys)
            {
                if (overlay.DriveMode.HasFlag(value))
                {
                    overlayMode = value;
                    break;
                }
            }

            if (m_icons.TryGetValue(overlayMode, out var icon))
            {
                var clipBounds = canvas.GetDeviceClipBounds();
                var boundsDimension = Math.Min(clipBounds.Width, clipBounds.Height);

                canvas.Save();
                canvas.NormalizeBounds(clipBounds.Location, boundsDimension / s_iconSize);
                canvas.DrawPicture(icon.Value, new PointF(0.0f, 0.0f));
                canvas.Restore();
            }
        }

        /// <summary>
        /// Built on first access and reused afterwards, so loading and lookup both use the same
        /// map.
        /// </summary>
        protected virtual Dictionary<Overlays.DriveMode, string> IconPaths => m_iconPaths ??= new Dictionary<Overlays.DriveMode, string>
        {
            [Overlays.DriveMode.Tour] = s_tourIcon,
            [Overlays.DriveMode.Sport] = s_sportIcon,
            [Overlays.DriveMode.Track] = s_trackIcon,
            [Overlays.DriveMode.Winter] = s_snowIcon,
            [Overlays.DriveMode.Personal] = s_mymodeIcon,
            [Overlays.DriveMode.Custom] = s_vmodeIcon,
        };

        private Dictionary<Overlays.DriveMode, string> m_iconPaths;
        private static readonly string s_tourIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_tour_base_m.svg.picture";
        private static readonly string s_sportIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_sport_base_m.svg.picture";
        private static readonly string s_trackIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_track_base_m.svg.picture";
        private static readonly string s_snowIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_snow_base_m.svg.picture";
        private static readonly string s_mymodeIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_mymode_base_m.svg.picture";
        private static readonly string s_vmodeIcon = $"GalriRa.Overlays.Performance.Osprey.serialized.icn_vmode_base_small.svg.picture";

        private void CreatePictures(PictureFactory pictureFactory)
        {
            foreach (var icon in IconPaths)
            {
                // The stream is disposed at the end of each iteration, after the picture factory
                // has consumed it.
                using var manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(icon.Value);
                // Add would throw on a repeated key, but the keys come from a dictionary and are
                // therefore unique.
                m_icons.Add(icon.Key, pictureFactory.Invoke(manifestResourceStream));
            }
        }
    }
}
