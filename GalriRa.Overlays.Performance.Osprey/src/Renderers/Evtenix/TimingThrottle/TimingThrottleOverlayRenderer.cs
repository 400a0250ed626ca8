/*
 * Configures a gradient bar for throttle position with two blues of alpha 230 and 26, supplying
 * only the colors. Unlike the brake renderer, it does not override GetPositionFraction, so the
 * position mapping is left to the base class.
 */
using System;
using System.Collections.ObjectModel;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Drawing;
using Colors = System.Drawing.Color;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TimingThrottle
{
    public class TimingThrottleOverlayRenderer : GradientBarOverlayRendererBase<IThrottlePositionOverlay>
    {
        private static readonly Colors s_darkBlue = Colors.FromArgb(230, 39, 147, 213);
        private static readonly Colors s_lightBlue = Colors.FromArgb(26, 39, 147, 213); // 10%

        private readonly Collection<Colors> m_gradientColors = [];

        /// <inheritdoc />
        protected override Collection<Colors> GradientColors => m_gradientColors;

        public TimingThrottleOverlayRenderer(Func<IStyle> styleFactory, Func<Owned<IPathBuilder>> pathBuilderFactory, Owned<IPictureRecorder> pictureRecorder) : base(styleFactory, pathBuilderFactory, pictureRecorder)
        {
            // Dark is added before light, and GradientColors returns this same list instance on
            // every access.
            m_gradientColors.Add(s_darkBlue);
            m_gradientColors.Add(s_lightBlue);
        }
    }
}
