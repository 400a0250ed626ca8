/*
 * Holds one RPM band of a tacho intensity bar with its fill and border colours.
 */
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Tacho
{
    public readonly record struct TachoIntensityBarDetails(int StartRpm, int EndRpm, Color FillColor, Color BorderColor)
    {
        /// <summary>
        /// Each read builds a new array: two opaque border stops, then the same colour at zero
        /// alpha so the border fades out.
        /// </summary>
        public IReadOnlyList<Color> BorderGradient => new Color[] { BorderColor, BorderColor, Color.FromArgb(0, BorderColor) };
    }
}
