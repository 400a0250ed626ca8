/*
 * Extends the Velrator drive mode renderer with one more icon. The first read of IconPaths takes
 * the base class's map, points the Custom mode at s_zmodeIcon and caches the result in
 * m_iconPaths, so later reads reuse it without calling the base getter again.
 */
using System.Collections.Generic;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DriveMode
{
    public class DriveModeOverlayRenderer : Velrator.DriveMode.DriveModeOverlayRenderer
    {
        private const Overlays.DriveMode s_driveModeZ = Overlays.DriveMode.Custom;
        private static readonly string s_zmodeIcon = "GalriRa.Overlays.Performance.Osprey.serialized.icn_evtenix_zmode.svg.picture";

        private Dictionary<Overlays.DriveMode, string> m_iconPaths;

        public DriveModeOverlayRenderer(PictureFactory pictureFactory) : base(pictureFactory) { }

        protected override Dictionary<Overlays.DriveMode, string> IconPaths => m_iconPaths ??= InitializeIconPaths();

        private Dictionary<Overlays.DriveMode, string> InitializeIconPaths()
        {
            var basePaths = base.IconPaths;
            // Replaces any entry the base map already holds for Custom.
            basePaths[s_driveModeZ] = s_zmodeIcon;
            return basePaths;
        }
    }
}
