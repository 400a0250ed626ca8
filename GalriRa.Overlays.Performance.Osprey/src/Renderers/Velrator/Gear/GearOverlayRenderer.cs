/*
 * Draws the current gear number as centred text scaled to fill the canvas clip. The constructor
 * builds two text styles in the same font and size: a white fill and a black outline stroke that
 * carries a drop-shadow filter. It then measures the string "10" once to get a reference width and
 * the text y position. Each render computes a uniform scale from that width and a fixed design
 * height. It clamps the gear into range and draws the outline first, then the fill, inside a
 * Save/Restore pair.
 */
using System;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.Gear
{
    public class GearOverlayRenderer : OverlayRendererBase<IGearOverlay>

    {
        #region Implementation

        private const string s_fontFamily = "gm_font_family_regular";
        /// <summary>
        /// Two-digit gear used as the widest possible label, so the measured width leaves room for
        /// every clamped value.
        /// </summary>
        private const string s_widestGear = "10";
        private readonly float m_maxWidth;
        private readonly float m_textY;

        internal ITextStyle m_gearTextFillStyle;
        internal ITextStyle m_gearTextStrokeStyle;

        /// <summary>
        /// Design height in unscaled units; it is the vertical limit in the scale calculation.
        /// </summary>
        const int s_height = 21;
        const int s_lowestGear = 0;
        const int s_highestGear = 10;
        const int s_textSize = 24;

        const float s_dropShadowDX = 0;
        const float s_dropShadowDY = 1.0f;
        const float s_dropShadowSigmaX = 0.33f;
        const float s_dropShadowSigmaY = 0.33f;
        const float s_strokeWidth = 0.833f;

        #endregion

        #region Methods

        public GearOverlayRenderer(IFontRegistrar fontRegistrar, IImageFilterFactory imageFilterFactory)
        {
            fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
            // The drop-shadow filter held in ignore is attached only to the stroke style below, so
            // the shadow comes from the outline pass.
            var ignore = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory))
                .CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, 
                    Color.Black);

            //text style - fill
            m_gearTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Fill,
                Color = Color.White,
                TextSize = s_textSize
            };
            //text style - stroke
            m_gearTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontStyle = FontStyle.None,
                FontFamily = s_fontFamily,
                FillStyle = FillStyle.Stroke,
                StrokeWidth = s_strokeWidth,
                Color = Color.Black,
                TextSize = s_textSize,
                ImageFilter = ignore
            };

            (m_maxWidth, m_textY) = RendererHelper.MeasureText(s_widestGear, m_gearTextFillStyle);
        }

        #region OverlayDeclarationBase

        protected override void RenderOverlay(Common.Overlays.IGearOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = canvas.GetDeviceClipBounds();
            // Uniform scale is the smaller of the two fits. For example, if the "10" width
            // measured 20 and the clip is 100 by 42, this gives min(5, 2) = 2, so height limits
            // the size.
            var scale = Math.Min(clipBounds.Width / m_maxWidth, clipBounds.Height / (float)(s_height));
            
            // Save pairs with the Restore below, so the normalising transform does not stay on the
            // canvas after this overlay.
            canvas.Save();
            canvas.NormalizeBounds(clipBounds.Location, scale);

            // Out-of-range gears are pinned to the ends, e.g. 12 is drawn as 10 and -1 as 0.
            DrawGear(canvas, Math.Clamp(overlay.Gear, s_lowestGear, s_highestGear));

            canvas.Restore();
        }

        private void DrawGear(ICanvas canvas, int gear)
        {
            //scale clip bounds accordingly
            var localBounds = canvas.GetLocalClipBounds();

            var gearString = Convert.ToString(gear, CultureInfo.InvariantCulture);
            var textWidth = RendererHelper.MeasureTextWidth(gearString, m_gearTextFillStyle);
            // Centres the text horizontally in local units: a local width of 30 and text width 12
            // give x = 9.
            var textX = localBounds.Width / 2 - textWidth / 2;

            // Outline is drawn before the fill so the white fill covers the inner half of the
            // stroke.
            canvas.DrawText(gearString, textX, m_textY, m_gearTextStrokeStyle);
            canvas.DrawText(gearString, textX, m_textY, m_gearTextFillStyle);
        }

        #endregion OverlayDeclarationBase

        #endregion Methods
    }
}
