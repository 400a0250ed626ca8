/*
 * Configures a gradient bar for brake position using two reds with alpha 230 and 26. Brake
 * position maps to a bar fraction at double the input rate: it is multiplied by 2, clamped to
 * 0–100 and divided by 100. So 30 gives 0.6, anything from 50 up gives 1, and negatives give 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Drawing;
using static Qualefen.Extensions.ThrowHelper;

using Colors = System.Drawing.Color;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingBrake
{
    public class TimingBrakeOverlayRenderer : GradientBarOverlayRendererBase<IBrakePositionOverlay>
    {
        private static readonly Colors s_darkRed = Colors.FromArgb(230, 255, 0, 0);
        private static readonly Colors s_lightRed = Colors.FromArgb(26, 255, 0, 0); // 10%

        private readonly Collection<Colors> m_gradientColors = [];
     
        /// <inheritdoc />
        protected override Collection<Colors> GradientColors => m_gradientColors;

        public TimingBrakeOverlayRenderer(Func<IStyle> styleFactory, Func<Owned<IPathBuilder>> pathBuilderFactory, Owned<IPictureRecorder> pictureRecorder) : base(styleFactory, pathBuilderFactory, pictureRecorder)
        {
            // Colors are added dark then light and are exposed through GradientColors in this
            // order.
            m_gradientColors.Add(s_darkRed);
            m_gradientColors.Add(s_lightRed);
        }

        /// <inheritdoc />
        protected override float GetPositionFraction(double overlayPosition)
            => (float)(Math.Clamp(overlayPosition * 2d, 0d, 100d) / 100d);
    }
}
