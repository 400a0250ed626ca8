/*
 * Draws a tachometer overlay onto a canvas. The constructor builds text styles and filters. On the
 * first RenderOverlay call, two things are built and cached: a recorded picture holding the
 * background, every fixed tick mark and the stroked labels, and two full-length trailing-gradient
 * paths. Each later frame draws that cached picture, then a needle, a trailing gradient and a
 * blurred glow whose colour and length follow the clamped rpm. It then fills the seven Gear labels
 * white or grey. All drawing uses the empty tacho picture's own coordinate space, scaled uniformly
 * into the canvas clip bounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using GalriRa.Overlays.Layout;
using Autofac.Features.OwnedInstances;
using GalriRa.Drawing;
using Qualefen.Extensions;

using Math = System.Math;


namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.Tacho
{
    public class TachoOverlayRendererBase : OverlayRendererBase<ITachoEngineStartStopOverlay>, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) so a second Dispose call releases nothing twice.
        /// </summary>
        private bool m_isDisposed;
        /// <summary>
        /// Cached recording of the static parts of the tacho; created lazily by RenderOverlay
        /// through CreatePicture and reused on every later frame.
        /// </summary>
        private IPicture? m_picture;
        private readonly IPictureRecorder m_pictureRecorder;
        /// <summary>
        /// The Owned wrappers are kept so Dispose can release the pictures; the unwrapped Value of
        /// each is stored separately for drawing.
        /// </summary>
        private readonly Owned<IPicture> m_ownedEmptyTacho;
        private readonly Owned<IPicture> m_ownedAutoStop;
        private readonly Func<IStyle> m_styleFactory;
        private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
        private readonly IPicture m_emptyTacho;
        private readonly IPicture m_autoStop;
        /// <summary>
        /// Trailing-gradient shapes for the needle at its furthest position, built once by
        /// GetFullTrailingGradient; each frame clips them at the current needle x instead of
        /// rebuilding them.
        /// </summary>
        private IPath? m_fullTopPath;
        private IPath? m_fullBottomPath;

        private readonly IStyle m_gradientPathStyle;
        private readonly IMaskFilter m_blurEffect;

        private const string s_fontFamily = "gm_font_family_regular";
        private const float s_rpmFontSize = 13f;
        private const float s_revFontSize = 15f;

        private const int s_minRevs = 0;
        /// <summary>
        /// Upper clamp for the incoming rpm and the threshold above which GetNeedleInfo snaps to
        /// the last division.
        /// </summary>
        private readonly int m_maxRevs;
        
        /// <summary>
        /// Y of the needle's bottom edge; the needle's top is this minus the interpolated needle
        /// height, so taller needles grow upward.
        /// </summary>
        private const float s_needleSpace = 37.208f;
        private const float s_needleWidth = 1.24f;

        /// <summary>
        /// Below 5500 rpm the needle is white; from 5500 to 6999 it blends yellow to red; above
        /// 6999 it is solid red.
        /// </summary>
        private const int s_yellowColorLowerBoundRpm = 5500;
        private const int s_redColorUpperBoundRpm = 6999;

        private const float s_blurEffectSigma = 7.65f;

        private static readonly Color s_revColor = Color.FromArgb(143, 162, 174);
        private readonly TextStyle m_rpmTextFillStyle;
        private readonly TextStyle m_revTextWhiteFillStyle;
        private readonly TextStyle m_revTextGreyFillStyle;
        private readonly TextStyle m_rpmTextStrokeStyle;
        private readonly TextStyle m_revTextStrokeStyle;

        private static readonly IReadOnlyList<Color> s_lightGreyTickGradientColors = new List<Color>
        {
            Color.FromArgb(13, 255, 255, 255),
            Color.FromArgb(122, 255, 255, 255)
        };

        private static readonly IReadOnlyList<Color> s_lightGreySmallTickGradientColors = new List<Color>
        {
            Color.FromArgb(13, 255, 255, 255),
            Color.FromArgb(51, 255, 255, 255)
        };

        private static readonly IReadOnlyList<Color> s_yellowTickGradientColors = new List<Color>
        {
            Color.FromArgb(10, 255, 197, 0),
            Color.FromArgb(71, 255, 197, 0)
        };

        private static readonly IReadOnlyList<Color> s_yellowSmallTickGradientColors = new List<Color>
        {
            Color.FromArgb(76, 0, 0, 0),
            Color.FromArgb(64, 255, 197, 0)
        };

        private static readonly IReadOnlyList<Color> s_firstYellowSmallTickGradientColors = new List<Color>
        {
            Color.FromArgb(13, 255, 197, 0),
            Color.FromArgb(102, 255, 197, 0)
        };

        private static readonly IReadOnlyList<Color> s_redTickGradientColors = new List<Color>
        {
            Color.FromArgb(9, 255, 0, 40),
            Color.FromArgb(89, 255, 0, 40)
        };

        /// <summary>
        /// The second colour uses the three-argument FromArgb, so it is fully opaque, unlike the
        /// other tick gradients.
        /// </summary>
        private static readonly IReadOnlyList<Color> s_redMiddleTickGradientColors = new List<Color>
        {
            Color.FromArgb(13, 255, 0, 40),
            Color.FromArgb(255, 0, 40)
        };

        private static readonly IReadOnlyList<Color> s_redSmallTickGradientColors = new List<Color>
        {
            Color.FromArgb(13, 255, 0, 40),
            Color.FromArgb(102, 255, 0, 40)
        };

        /// <summary>
        /// Gradient stops shared by every tick and the top trailing fill: start colour at the first
        /// point, end colour at the second.
        /// </summary>
        private static readonly IReadOnlyList<float> s_gradientPositions = new List<float>
        {
            0.0f,
            1.0f
        };

        /// <summary>
        /// Used for the fill of m_fullBottomPath, so that gradient stays transparent for the first
        /// 40% of its run.
        /// </summary>
        private static readonly IReadOnlyList<float> s_topGradientPositions = new List<float>
        {
            0.4f,
            1.0f
        };

        private static readonly Color s_gradientBlurColor = Color.FromArgb(86, 136, 255);

        private static readonly IReadOnlyList<Color> s_whiteNeedleGradientColors = new List<Color>
        {
            Color.FromArgb(201, 247, 253, 255),
            Color.FromArgb(201, 255, 255, 255)
        };

        private static readonly Color s_yellowNeedleColor = Color.FromArgb(201, 255, 197, 0);
        private static readonly Color s_redNeedleColor = Color.FromArgb(201, 255, 0, 40);

        private static readonly IReadOnlyList<Color> s_redNeedleGradientColors = new List<Color>
        {
            s_redNeedleColor,
            s_redNeedleColor
        };

        /// <summary>
        /// Fixed points in tacho design coordinates that anchor the trailing gradient at its left
        /// end and the maximum needle position at its right end.
        /// </summary>
        private static readonly PointF s_bottomGradientStartTop = new PointF(10.727f, 33.09f);
        private static readonly PointF s_bottomGradientStartBottom = new PointF(10.727f, 35.939f);
        private static readonly PointF s_topGradientBottom = new PointF(10.727f, 28.09f);
        private static readonly PointF s_topGradientStart = new PointF(10.727f, 33.09f);
        private static readonly PointF s_gradientMaxTop = new PointF(221.43f, 13.651f);
        private static readonly PointF s_gradientMaxBottom = new PointF(221.43f, 37.239f);
        private static readonly PointF s_engineStopStartIconPosition  = new PointF(0.0f, 37.110f);

        /// <summary>
        /// The trailing gradient is drawn only when the rpm is strictly above this value.
        /// </summary>
        private const int s_trailingGradientStartRpm = 500;
        /// <summary>
        /// Rpm substituted while engine start-stop is active; because it equals
        /// s_trailingGradientStartRpm, no trailing gradient is drawn, and all Gear labels stay grey
        /// since 500 is below the first 1000 marker.
        /// </summary>
        private const int s_engineStartStopRpmIndicatorPosition = 500;

        private const float s_bottomGradientY = 37.239f;
        private const float s_bottomGradientAlphaScale = 0.75f;
        private const float s_topGradientAlphaScale = 0.2f;
        private const float s_topGradientHeightProportion = 0.65f;
        private const float s_topGradientXProportion = 0.55f;
        private const float s_topGradientYProportion = 0.45f;
        /// <summary>
        /// Upper clamp, in y, for the middle point computed in GetStartMiddleEndGradientPoints; y
        /// grows downward, so this is the highest that point may sit.
        /// </summary>
        private const float s_topGradientMaxY = 23.86725f;

        /// <summary>
        /// Weights for CalculateControlPoint; they shift the two cubic control points vertically by
        /// different fractions of the curve's height.
        /// </summary>
        private const float s_controlPoint1CurveFactor = 0.3f;
        private const float s_controlPoint2CurveFactor = 0.2f;

        private const float s_dropShadowDX = 0f;
        private const float s_dropShadowDY = 1.5f;
        private const float s_dropShadowSigmaX = 0.5f;
        private const float s_dropShadowSigmaY = 0.5f;

        private const float s_strokeWidth = 1.25f;

        /// <summary>
        /// Needle x and height at each 1000 rpm division; GetNeedleInfo interpolates linearly
        /// between neighbouring rows, and the x values match the major tick marks drawn in
        /// CreatePicture.
        /// </summary>
        private static readonly (double rpm, float x, float height)[] s_imageDivisionPositions = new (double rpm, float x, float height)[]
        {
            (0d, 0.0f, 10.935f),
            (1000d, 26.881f, 11.935f),
            (2000d, 49.874f, 12.935f),
            (3000d, 78.087f, 13.935f),
            (4000d, 109.903f, 14.935f),
            (5000d, 145.775f, 19.935f),
            (6000d, 179.547f, 24.935f),
            (7000d, 220.589f, 35.935f)
        };

        /// <summary>
        /// Segments of the upper edge of the trailing gradient, as (x1, y1, x2, y2). Each segment
        /// starts where the previous one ends. The first row has zero length, so it never contains
        /// the needle, and its end point is always collected.
        /// </summary>
        private static readonly (float, float, float, float)[] s_trailingGradientPositions = new (float, float, float, float)[]
        {
            (10.727f, 33.09f, 10.727f, 33.09f),
            (10.727f, 33.09f, 129.585f, 29.437f),
            (129.585f, 29.437f, 164.101f, 27.036f),
            (164.101f, 27.036f, 180.609f, 25.015f),
            (180.609f, 25.015f, 199.570f, 21f),
            (199.570f, 21f, 221.43f, 13.651f)
        };

        /// <summary>
        /// Takes ownership of the two Owned pictures and the picture recorder, since Dispose
        /// releases them. maxRevs sets the rpm clamp used by RenderOverlay.
        /// </summary>
        public TachoOverlayRendererBase(Owned<IPicture> emptyTacho,
                                    Owned<IPicture> autoStop,
                                    IFontRegistrar fontRegistrar,
                                    IPictureRecorder pictureRecorder,
                                    IMaskFilterFactory maskFilterFactory,
                                    Func<IStyle> styleFactory,
                                    Func<Owned<IPathBuilder>> pathBuilderFactory,
                                    IImageFilterFactory imageFilterFactory,
                                    int maxRevs)
        {
            m_ownedEmptyTacho = emptyTacho.ThrowIfNull(nameof(emptyTacho));
            m_ownedAutoStop = autoStop.ThrowIfNull(nameof(autoStop));
            m_styleFactory = styleFactory.ThrowIfNull(nameof(styleFactory));
            m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));

            // Values are unwrapped once here so drawing code does not go through the Owned
            // wrappers each frame.
            m_emptyTacho = m_ownedEmptyTacho.Value;
            m_autoStop = m_ownedAutoStop.Value;

            m_maxRevs = maxRevs;

            fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
            m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
            // One drop-shadow filter instance is shared by both stroke text styles below.
            var imageBasedStrokeFilter = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory)).CreateDropShadow(s_dropShadowDX, s_dropShadowDY, s_dropShadowSigmaX, s_dropShadowSigmaY, Color.Black);
            // The blur mask is kept for the glow in DrawTrailingGradient and released in Dispose.
            m_blurEffect = maskFilterFactory.ThrowIfNull(nameof(maskFilterFactory)).CreateBlur(BlurStyle.None, s_blurEffectSigma);
            // Antialiased paint passed to every trailing-gradient fill; the gradient colours are
            // supplied per call.
            m_gradientPathStyle = CreateStyle(Color.White);

            m_rpmTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.White,
                TextSize = s_rpmFontSize,
                FillStyle = FillStyle.Fill
            };

            m_revTextGreyFillStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = s_revColor,
                TextSize = s_revFontSize,
                FillStyle = FillStyle.Fill
            };

            m_revTextWhiteFillStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.White,
                TextSize = s_revFontSize,
                FillStyle = FillStyle.Fill
            };

            // The stroke styles paint a black outline with a drop shadow. They are drawn beneath
            // the fills to give the labels an edge, and are baked into the cached picture.
            m_rpmTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.Black,
                TextSize = s_rpmFontSize,
                FillStyle = FillStyle.Stroke,
                StrokeWidth = s_strokeWidth,
                ImageFilter = imageBasedStrokeFilter
            };

            m_revTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.Black,
                TextSize = s_revFontSize,
                FillStyle = FillStyle.Stroke,
                StrokeWidth = s_strokeWidth,
                ImageFilter = imageBasedStrokeFilter
            };
        }

        /// <summary>
        /// Does nothing when called with disposing false or after the first release. The cached
        /// picture and trailing paths are not released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                m_pictureRecorder.Dispose();
                m_ownedEmptyTacho.Dispose();
                m_ownedAutoStop.Dispose();
                m_blurEffect.Dispose();
            }
        }

        /// <summary>
        /// Standard dispose pattern entry point; suppresses finalization after releasing the owned
        /// resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Per-frame draw. The order matters: the cached picture goes first as the background. The
        /// optional start-stop icon and the needle with its gradient are drawn on top of it, and
        /// the rpm-dependent Gear label fills come last so they sit over the baked-in strokes.
        /// </summary>
        protected override void RenderOverlay(ITachoEngineStartStopOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var overlayBounds = canvas.GetDeviceClipBounds();
            var emptyTachoBounds = m_emptyTacho.CullRect!.Value;

            // NaN becomes 0 and other values are held to [0, m_maxRevs], so GetNeedleInfo and the
            // colour helpers only ever see values in that range.
            var clampedRevs = double.IsNaN(overlay.Rpm) ? 0 : Math.Clamp(overlay.Rpm, 0d, m_maxRevs);

            // The picture is recorded at the empty tacho's own bounds, so all hard-coded
            // coordinates in CreatePicture share that space.
            m_picture ??= CreatePicture(emptyTachoBounds);

            // The casts to object force a reference comparison. Both paths are always assigned
            // together, so checking both for null means they have not yet been built.
            if ((object?)m_fullTopPath == null && (object?)m_fullBottomPath == null)
            {
                (m_fullTopPath, m_fullBottomPath) = GetFullTrailingGradient();
            }

            // Taking the smaller ratio gives one scale that fits the tacho inside both the overlay
            // width and height. For example, a 440×120 overlay over a 220×60 tacho gives min(2, 2)
            // = 2, and a 440×90 overlay gives 1.5.
            var xScale = (float)Math.Min(overlayBounds.Width / emptyTachoBounds.Width,
                                         overlayBounds.Height / emptyTachoBounds.Height);

            // Paired with Restore at the end so the scaling and origin change does not leak into
            // the caller's canvas.
            canvas.Save();

            canvas.NormalizeBounds(overlayBounds.Location, xScale);

            canvas.DrawPicture(m_picture);

            // While start-stop is active the icon is drawn, and the indicator is forced to the
            // fixed 500 rpm position regardless of the real rpm.
            if (overlay.EngineStartStopActive)
            {
                DrawEngineStopStartActiveIcon(canvas);
                clampedRevs = s_engineStartStopRpmIndicatorPosition;
            }

            DrawRpmIndicator(canvas, clampedRevs);

            // Each label's fill turns white once the rpm reaches its marker. At exactly 3000 rpm,
            // labels 1 to 3 are white and 4 to 7 grey. The x positions match the stroke copies
            // recorded in CreatePicture.
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear1, 23.43f, 52.61f, GetRevTextFillStyle(clampedRevs, 1000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear2, 45.66f, 52.61f, GetRevTextFillStyle(clampedRevs, 2000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear3, 73.49f, 52.61f, GetRevTextFillStyle(clampedRevs, 3000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear4, 104.49f, 52.61f, GetRevTextFillStyle(clampedRevs, 4000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear5, 141.49f, 52.61f, GetRevTextFillStyle(clampedRevs, 5000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear6, 175.81f, 52.61f, GetRevTextFillStyle(clampedRevs, 6000));
            canvas.DrawText(Resources.TachoOverlayRenderer_Gear7, 214.45f, 52.61f, GetRevTextFillStyle(clampedRevs, 7000));

            canvas.Restore();
        }

        /// <summary>
        /// Draws the needle as a gradient tick standing on s_needleSpace. At 0 rpm its height is
        /// 10.935, so its top sits at 37.208 − 10.935 = 26.273.
        /// </summary>
        private void DrawRpmIndicator(ICanvas canvas, double clampedRevs)
        {
            var (needleX, needleHeight) = GetNeedleInfo(clampedRevs);
            var needleColor = GetNeedleColor(clampedRevs);

            DrawTickmark(needleX, s_needleSpace - needleHeight, needleHeight, s_needleWidth, needleColor, canvas);

            // The gradient receives only the first needle colour; in the yellow and red ranges
            // both entries are identical anyway.
            if (clampedRevs > s_trailingGradientStartRpm)
            {
                DrawTrailingGradient(canvas, needleX, needleHeight, needleColor[0], clampedRevs);
            }
        }

        /// <summary>
        /// Records the tacho background, all fixed ticks, the RPM label and the stroked Gear labels
        /// into one reusable picture. The recording canvas is disposed only after EndRecording,
        /// when the method returns.
        /// </summary>
        internal IPicture CreatePicture(RectangleF bounds)
        {
            using var canvas = m_pictureRecorder.BeginRecording(bounds);
            // The empty tacho goes in first so every tick and label is layered over it.
            canvas.DrawPicture(m_emptyTacho);

            using (var pb = m_pathBuilderFactory())
            {
                // The grey minor ticks share one path, so they are filled with one gradient whose
                // fixed span runs from y 27.630 to 39.190 for all of them, rather than a gradient
                // per tick.
                AddTickmarkToPath(pb.Value, 29.536f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 31.806f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 34.076f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 36.346f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 38.615f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 40.855f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 43.155f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 45.425f, 27.630f, 7.160f, 0.5000f);
                AddTickmarkToPath(pb.Value, 47.695f, 27.630f, 7.160f, 0.5000f);

                AddTickmarkToPath(pb.Value, 52.879f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 55.674f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 58.469f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 61.264f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 64.059f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 66.854f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 69.649f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 72.444f, 27.561f, 7.297f, 0.637f);
                AddTickmarkToPath(pb.Value, 75.240f, 27.561f, 7.297f, 0.637f);

                AddTickmarkToPath(pb.Value, 81.639f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 84.825f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 87.958f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 91.091f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 94.224f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 97.357f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 100.489f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 103.622f, 26.803f, 8.055f, 0.637f);
                AddTickmarkToPath(pb.Value, 106.755f, 26.803f, 8.055f, 0.637f);

                AddTickmarkToPath(pb.Value, 113.823f, 26.786f, 8.073f, 0.637f);
                AddTickmarkToPath(pb.Value, 117.309f, 26.786f, 8.073f, 0.637f);
                AddTickmarkToPath(pb.Value, 120.911f, 26.786f, 8.073f, 0.637f);
                AddTickmarkToPath(pb.Value, 124.454f, 26.786f, 8.073f, 0.637f);
                AddTickmarkToPath(pb.Value, 127.998f, 26.786f, 8.073f, 0.637f);

                AddTickmarkToPath(pb.Value, 131.541f, 26.062f, 8.864f, 0.637f);
                AddTickmarkToPath(pb.Value, 135.085f, 25.753f, 9.174f, 0.637f);
                AddTickmarkToPath(pb.Value, 138.629f, 25.682f, 9.244f, 0.637f);
                AddTickmarkToPath(pb.Value, 142.172f, 25.255f, 9.671f, 0.637f);

                AddTickmarkToPath(pb.Value, 149.802f, 24.605f, 10.285f, 0.637f);
                AddTickmarkToPath(pb.Value, 153.297f, 24.119f, 10.771f, 0.637f);
                AddTickmarkToPath(pb.Value, 156.792f, 24.039f, 10.851f, 0.637f);
                AddTickmarkToPath(pb.Value, 160.287f, 23.329f, 11.560f, 0.637f);

                // The builder is disposed at the end of this block; the built path is drawn before
                // that happens.
                var allGreyTicks = pb.Value.Build();
                canvas.DrawLinearGradient(allGreyTicks, new PointF(x: 29.536f, y: 27.630f), new PointF(29.536f, 39.190f), s_lightGreySmallTickGradientColors, s_gradientPositions);
            }

            // Yellow and red minor ticks get individual gradients because their heights differ and
            // each gradient must span its own tick.
            DrawTickmark(x: 163.676f, y: 23.223f, height: 11.941f, width: 0.850f, s_firstYellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 166.904f, y: 22.895f, height: 11.995f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 170.086f, y: 22.747f, height: 12.143f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 173.267f, y: 21.672f, height: 13.217f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 176.449f, y: 21.672f, height: 13.217f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 184.343f, y: 20.428f, height: 14.462f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 187.719f, y: 19.830f, height: 15.059f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 191.546f, y: 19.363f, height: 15.526f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);
            DrawTickmark(x: 195.373f, y: 18.821f, height: 16.069f, width: 0.637f, s_yellowSmallTickGradientColors, canvas);

            DrawTickmark(x: 198.881f, y: 17.915f, height: 17.293f, width: 1.275f, s_redMiddleTickGradientColors, canvas);
            DrawTickmark(x: 203.037f, y: 17.127f, height: 17.763f, width: 0.637f, s_redSmallTickGradientColors, canvas);
            DrawTickmark(x: 206.864f, y: 16.243f, height: 18.647f, width: 0.637f, s_redSmallTickGradientColors, canvas);
            DrawTickmark(x: 210.691f, y: 14.938f, height: 19.952f, width: 0.637f, s_redSmallTickGradientColors, canvas);
            DrawTickmark(x: 214.668f, y: 13.986f, height: 20.904f, width: 0.637f, s_redSmallTickGradientColors, canvas);

            // Major ticks sit at the x values of s_imageDivisionPositions, from 1000 to 7000 rpm;
            // their colour moves from grey to yellow to red toward the top of the range.
            DrawTickmark(x: 26.881f, y: 27.242f, height: 7.935f, width: 1.275f, s_lightGreyTickGradientColors, canvas);
            DrawTickmark(x: 49.874f, y: 27.242f, height: 7.935f, width: 1.275f, s_lightGreyTickGradientColors, canvas);
            DrawTickmark(x: 78.087f, y: 27.242f, height: 7.935f, width: 1.275f, s_lightGreyTickGradientColors, canvas);
            DrawTickmark(x: 109.903f, y: 27.242f, height: 7.935f, width: 1.275f, s_lightGreyTickGradientColors, canvas);
            DrawTickmark(x: 145.775f, y: 23.908f, height: 11.269f, width: 1.275f, s_lightGreyTickGradientColors, canvas);
            DrawTickmark(x: 179.547f, y: 19.944f, height: 15.233f, width: 2.125f, s_yellowTickGradientColors, canvas);
            DrawTickmark(x: 218.529f, y: 10.410f, height: 24.767f, width: 3.400f, s_redTickGradientColors, canvas);

            // Only the RPM label's fill is baked in here; the Gear labels get their fills each
            // frame in RenderOverlay because their colour depends on rpm.
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Rpm, 0f, 10f, m_rpmTextStrokeStyle);
            canvas.DrawText(Resources.TachoOverlayRenderer_Rpm, 0f, 10f, m_rpmTextFillStyle);

            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear1, 23.43f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear2, 45.66f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear3, 73.49f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear4, 104.49f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear5, 141.49f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear6, 175.81f, 52.61f, m_revTextStrokeStyle);
            RendererHelper.ClipAndDrawText(canvas, Resources.TachoOverlayRenderer_Gear7, 214.45f, 52.61f, m_revTextStrokeStyle);

            // The result becomes m_picture and is drawn on every frame.
            return m_pictureRecorder.EndRecording();
        }

        /// <summary>
        /// Appends a closed width×height rectangle with its top-left at (x, y) to an existing
        /// builder, so many ticks can share one path.
        /// </summary>
        private static void AddTickmarkToPath(IPathBuilder pb, float x, float y, float height, float width)
        {
            pb.MoveTo(x, y)
            .LineTo(x + width, y)
            .LineTo(x + width, y + height)
            .LineTo(x, y + height)
            .Close();
        }

        /// <summary>
        /// Builds one rectangle and fills it with a vertical gradient from its own top (first
        /// colour) to its own bottom (second colour). A new path builder is taken from the factory
        /// and released on every call.
        /// </summary>
        private void DrawTickmark(float x, float y, float height, float width, IReadOnlyList<Color> colors, ICanvas canvas)
        {
            using var pb = m_pathBuilderFactory();
            pb.Value.MoveTo(x, y)
            .LineTo(x + width, y)
            .LineTo(x + width, y + height)
            .LineTo(x, y + height)
            .Close();

            var path = pb.Value.Build();
            // The gradient runs along x = x only, so the colour changes with height and not across
            // the width.
            canvas.DrawLinearGradient(path, new PointF(x, y), new PointF(x, y + height), colors, s_gradientPositions);
        }

        /// <summary>
        /// Maps an rpm to needle x and height by linear interpolation in s_imageDivisionPositions.
        /// For example, 2500 rpm falls between the 2000 and 3000 rows with a fraction of 0.5,
        /// giving x = 49.874 + 0.5 × 28.213 ≈ 63.98 and height = 12.935 + 0.5 × 1 = 13.435.
        /// </summary>
        internal (float x, float height) GetNeedleInfo(double rpm)
        {
            float needleX = 0f;
            float needleHeight = 0f;

            //Interpolate between defined below coordinates. Will need refactor if tacho markings are changed
            if (double.IsNaN(rpm))
            {
                // NaN yields (0, 0), a zero-height needle at the left edge.
                return (needleX, needleHeight);
            }

            // Callers pass rpm already clamped to [0, m_maxRevs]; GetFullTrailingGradient passes
            // 8000.
            if (rpm < m_maxRevs)
            {
                for (var i = 0; i < s_imageDivisionPositions.Length; i++)
                {
                    // An exact hit on a division returns that row directly, so the top row at 7000
                    // is matched here without reading a following row.
                    if (rpm == s_imageDivisionPositions[i].rpm)
                    {
                        needleX = s_imageDivisionPositions[i].x;
                        needleHeight = s_imageDivisionPositions[i].height;
                        break;
                    }
                    else if (rpm < s_imageDivisionPositions[i + 1].rpm && rpm >= s_imageDivisionPositions[i].rpm)
                    {
                        // The row pair brackets the rpm, with the lower row inclusive and the
                        // upper row exclusive.
                        var (rpmLowerBound, needleXLowerBound, needleHLowerBound) = s_imageDivisionPositions[i];
                        var (rpmUpperBound, needleXUpperBound, needleHUpperBound) = s_imageDivisionPositions[i + 1];

                        // Fraction of the way through this 1000 rpm band, in [0, 1).
                        var deltaRpm = (rpm - rpmLowerBound) / (rpmUpperBound - rpmLowerBound);
                        needleX = needleXLowerBound + (float)(deltaRpm * (needleXUpperBound - needleXLowerBound));
                        needleHeight = needleHLowerBound + (float)(deltaRpm * (needleHUpperBound - needleHLowerBound));
                        break;
                    }
                }
            }
            else
            {
                // At or above m_maxRevs the needle snaps to the last division: x 220.589, height
                // 35.935.
                needleX = s_imageDivisionPositions[s_imageDivisionPositions.Length - 1].x;
                needleHeight = s_imageDivisionPositions[s_imageDivisionPositions.Length - 1].height;
            }

            return (needleX, needleHeight);
        }

        /// <summary>
        /// Fills the area behind the needle with the cached full-length paths, clipped at the
        /// needle so their visible length follows the rpm. It then overlays an unclipped blurred
        /// triangle near the needle tip.
        /// </summary>
        private void DrawTrailingGradient(ICanvas canvas, float needleX, float needleHeight, Color needleColor, double rpm)
        {
            canvas.Save();
            // Clips everything right of the needle across the full tacho height, so the
            // full-length paths appear to end at the needle.
            canvas.ClipRect(new RectangleF(0, 0, needleX, m_emptyTacho.CullRect!.Value.Height));

            // The top end point is the gradient's target, so the colour grows strongest toward the
            // needle and its height follows the needle position.
            var (gradientPointsList, gradientEndTop, _) = GetTrailingGradientPoints(needleX);
            // Fades from transparent at the left anchor to the needle colour at alpha 191 (255 ×
            // 0.75, truncated). The needle colour's own alpha is replaced, not scaled.
            canvas.DrawLinearGradient(m_fullTopPath!, s_bottomGradientStartTop, gradientEndTop, new List<Color> { Color.Transparent, MultiplyAlpha(needleColor, s_bottomGradientAlphaScale) }, s_gradientPositions, TileMode.Clamp, m_gradientPathStyle);

            // These per-frame points depend on the current needle, unlike the cached paths, and
            // are only used to shape the blur triangle.
            var (gradientStartMiddle, topRelativeGradientEndTop, gradientEndBottom) = GetStartMiddleEndGradientPoints(gradientEndTop, needleX, needleHeight);
            // Fills m_fullBottomPath at alpha 51 (255 × 0.2); the 0.4 start stop keeps its left
            // part fully transparent.
            canvas.DrawLinearGradient(m_fullBottomPath!, s_topGradientStart, gradientEndTop, new List<Color> { Color.Transparent, MultiplyAlpha(needleColor, s_topGradientAlphaScale) }, s_topGradientPositions, TileMode.Clamp, m_gradientPathStyle);

            // The clip is removed before the blur so the glow can spill past the needle.
            canvas.Restore();

            // The triangle runs from the needle-top point down the needle line to 6 units below
            // the gradient's top edge. It then goes across to the middle point's x, 2 units below
            // y 28.09, and closes.
            using var blurPathBuilder = m_pathBuilderFactory();
            var blurPath = blurPathBuilder.Value.MoveTo(gradientStartMiddle)
                                        .LineTo(needleX, gradientEndTop.Y + 6f)
                                        .LineTo(topRelativeGradientEndTop.X, gradientEndBottom.Y + 2f)
                                        .Close()
                                        .Build();
            // A new style is created with the blur mask and an rpm-based colour: blue-tinted below
            // 5500, the interpolated colour up to 6999, red above.
            canvas.DrawPath(blurPath, CreateStyle(GetBlurColor(rpm), m_blurEffect));
        }

        /// <summary>
        /// Keeps the RGB of sourceColor and sets alpha to 255 × alphaScale, truncated and clamped
        /// to 0–255. For example, 0.75 gives 191 and 0.2 gives 51.
        /// </summary>
        private static Color MultiplyAlpha(Color sourceColor, float alphaScale)
        {
            return Color.FromArgb(Math.Clamp((int)(0xff * alphaScale), 0, 0xff),
                                    sourceColor);
        }

        /// <summary>
        /// Builds both trailing-gradient shapes for the needle at its furthest position, once per
        /// renderer. DrawTrailingGradient later clips them to the live needle x.
        /// </summary>
        private (IPath fullTopPath, IPath fullBottomPath) GetFullTrailingGradient()
        {
            // 8000 is taken through the rpm ≥ m_maxRevs branch whenever m_maxRevs is at most 8000,
            // giving the last division's x 220.589 and height 35.935.
            var (maxNeedleX, maxNeedleHeight) = GetNeedleInfo(8000);
            // For x 220.589 the needle falls in the last segment, giving a top edge y of about 21
            // − 0.9615 × 7.349 ≈ 13.93. The list holds the earlier segment ends from right to
            // left, ending at (10.727, 33.09).
            var (gradientPointsList, gradientEndTop, gradientEndBottom) = GetTrailingGradientPoints(maxNeedleX);

            IPath fullTopPath;
            using (var fullTopPathBuilder = m_pathBuilderFactory())
            {
                // Outline goes down the left edge, along the bottom to the needle, up to the top
                // edge, then back left along the collected points. Close returns it to the left
                // anchor.
                fullTopPathBuilder.Value.MoveTo(s_bottomGradientStartTop)
                                 .LineTo(s_bottomGradientStartBottom)
                                 .LineTo(gradientEndBottom)
                                 .LineTo(gradientEndTop);

                // Points are already ordered right to left because GetTrailingGradientPoints
                // inserts each at index 0.
                foreach (var point in gradientPointsList)
                {
                    fullTopPathBuilder.Value.LineTo(point);
                }

                fullTopPath = fullTopPathBuilder.Value.Close().Build();
            }

            // With the maximum needle, the start point works out to about (220.589, 5.70) and the
            // middle to (126.15, 23.867) after clamping.
            var (gradientStartMiddle, topRelativeGradientEndTop, topRelativeGradientEndBottom) = GetStartMiddleEndGradientPoints(gradientEndTop, maxNeedleX, maxNeedleHeight);

            IPath fullBottomPath;
            using (var fullBottomPathBuilder = m_pathBuilderFactory())
            {
                // Outline goes from above the needle down to the top edge, left along the
                // collected points to (10.727, 28.09), and up to the middle point. A cubic curve
                // then runs back to the start.
                fullBottomPathBuilder.Value.MoveTo(gradientStartMiddle)
                                     .LineTo(maxNeedleX, gradientEndTop.Y);

                foreach (var point in gradientPointsList)
                {
                    fullBottomPathBuilder.Value.LineTo(point);
                }

                // Both control points come from the same middle and start points; only their
                // vertical offsets differ (0.3 vs 0.2), which bows the curve.
                fullBottomPathBuilder.Value.LineTo(topRelativeGradientEndBottom)
                                           .LineTo(topRelativeGradientEndTop)
                                           .CubicTo(CalculateControlPoint(topRelativeGradientEndTop, gradientStartMiddle, s_controlPoint1CurveFactor), CalculateControlPoint(topRelativeGradientEndTop, gradientStartMiddle, s_controlPoint2CurveFactor), gradientStartMiddle);
                fullBottomPath = fullBottomPathBuilder.Value.Build();
            }

            return (fullTopPath, fullBottomPath);
        }

        /// <summary>
        /// Derives three points for the upper fill from the needle geometry: a start above the
        /// needle tip, a middle point partway along, and a fixed end at s_topGradientBottom. The
        /// returned tuple is in that order, whatever the names say.
        /// </summary>
        private static (PointF gradientStartMiddle, PointF topRelativeGradientEndTop, PointF gradientEndBottom) GetStartMiddleEndGradientPoints(PointF gradientEndTop, float needleX, float needleHeight)
        {
            // How much shorter this needle is than s_needleSpace; at the maximum height 35.935 it
            // is 37.208 − 35.935 = 1.273.
            var differenceFromMaxHeight = s_needleSpace - needleHeight;
            var relativeGradientEndBottomY = gradientEndTop.Y - differenceFromMaxHeight;
            // The start is placed 65% of the adjusted height above the top edge. For example,
            // 13.93 − (13.93 − 1.273) × 0.65 ≈ 5.70.
            var topGradientStartY = gradientEndTop.Y - relativeGradientEndBottomY * s_topGradientHeightProportion;

            var topRelativeGradientStart = new PointF(needleX, topGradientStartY);
            var topRelativeGradientEndBottom = s_topGradientBottom;
            // Middle x lies 55% of the way from x 10.727 to the needle x. For example, 10.727 +
            // 209.862 × 0.55 ≈ 126.15.
            var topGradientMiddleX = topRelativeGradientEndBottom.X + (topRelativeGradientStart.X - topRelativeGradientEndBottom.X) * s_topGradientXProportion;
            // Middle y is clamped between s_topGradientMaxY and 28.09. At the maximum needle the
            // raw value of about 17.77 is raised to 23.867.
            var topGradientMiddleY = (float)Math.Clamp(topRelativeGradientStart.Y + (topRelativeGradientEndBottom.Y - differenceFromMaxHeight) * s_topGradientYProportion, s_topGradientMaxY, s_topGradientBottom.Y);
            var topRelativeGradientMiddle = new PointF(topGradientMiddleX, topGradientMiddleY);

            return (topRelativeGradientStart, topRelativeGradientMiddle, topRelativeGradientEndBottom);
        }

        /// <summary>
        /// Finds where the needle x meets the upper edge described by s_trailingGradientPositions.
        /// It returns the earlier segment end points in right-to-left order, plus the top and
        /// bottom points at the needle x.
        /// </summary>
        internal static (List<PointF> gradientPointsList, PointF gradientEndTop, PointF gradientEndBottom) GetTrailingGradientPoints(float needleX)
        {
            var gradientPointsList = new List<PointF>(s_trailingGradientPositions.Length);
            var gradientEndTop = s_gradientMaxTop;
            var gradientEndBottom = s_gradientMaxBottom;

            for (int i = 0; i < s_trailingGradientPositions.Length; i++)
            {
                var (xLowerBound, yLowerBound, xUpperBound, yUpperBound) = s_trailingGradientPositions[i];

                // The lower x is inclusive and the upper exclusive, so an x exactly on a segment
                // boundary is interpolated in the following segment.
                if (needleX >= xLowerBound && needleX < xUpperBound)
                {
                    // Fraction along the segment. For example, x 147 in the 129.585–164.101
                    // segment gives about 0.5045 and a y of about 29.437 − 0.5045 × 2.401 ≈ 28.23.
                    double deltaGradientRpm = (needleX - xLowerBound) / (xUpperBound - xLowerBound);
                    float gradientY = yLowerBound - (float)(deltaGradientRpm * (yLowerBound - yUpperBound));

                    gradientEndTop = new PointF(needleX, gradientY);
                    gradientEndBottom = new PointF(needleX, s_bottomGradientY);
                    return (gradientPointsList, gradientEndTop, gradientEndBottom);
                }
                else
                {
                    // Inserting at the front leaves the list ordered right to left, matching the
                    // order the path builders walk back toward the left anchor.
                    gradientPointsList.Insert(0, new PointF(xUpperBound, yUpperBound));
                }
            }

            // If no segment contains the needle x (below 10.727 or at least 221.43), all six
            // segment ends are returned, along with the fixed maximum top and bottom points.
            return (gradientPointsList, gradientEndTop, gradientEndBottom);
        }

        /// <summary>
        /// Drawn at a fixed design-space position under the same canvas transform as the rest of
        /// the tacho.
        /// </summary>
        private void DrawEngineStopStartActiveIcon(ICanvas canvas)
        {
            canvas.DrawPicture(m_autoStop, s_engineStopStartIconPosition);
        }

        /// <summary>
        /// Returns a point two-thirds of the way from startPoint to endPoint, then shifted in y by
        /// curveFactor times the vertical distance between them.
        /// </summary>
        internal static PointF CalculateControlPoint(PointF startPoint, PointF endPoint, float curveFactor)
        {
            // For example, from (126.15, 23.867) to (220.589, 5.70) with factor 0.3, this gives x
            // ≈ 189.11 and y ≈ 11.76 + 5.45 = 17.21.
            var x = (startPoint.X + 2f * endPoint.X) / 3f;
            var y = ((startPoint.Y + 2f * endPoint.Y) / 3f) - curveFactor * (endPoint.Y - startPoint.Y);

            return new PointF(x, y);
        }

        /// <summary>
        /// Choosing is inclusive, so a label turns white exactly when rpm reaches its marker.
        /// </summary>
        internal TextStyle GetRevTextFillStyle(double rpm, double markerRpm)
        {
            return rpm >= markerRpm ? m_revTextWhiteFillStyle : m_revTextGreyFillStyle;
        }

        /// <summary>
        /// Returns the two-entry colour list used by DrawTickmark for the needle. Only the white
        /// case is a true gradient; the other cases repeat one colour.
        /// </summary>
        internal static IReadOnlyList<Color> GetNeedleColor(double rpm)
        {
            // The boundaries match GetBlurColor, so the needle and glow change colour at the same
            // rpm values.
            if (rpm < s_yellowColorLowerBoundRpm)
            {
                return s_whiteNeedleGradientColors;
            }
            else if (rpm <= s_redColorUpperBoundRpm)
            {
                // A new list is built each call because the colour varies continuously with rpm.
                Color inbetweenColor = GetInbetweenColor(rpm);
                return new List<Color> { inbetweenColor, inbetweenColor };
            }
            else
            {
                return s_redNeedleGradientColors;
            }
        }

        /// <summary>
        /// Glow colour for the blur triangle; above 6999 it is the same red as the needle.
        /// </summary>
        internal static Color GetBlurColor(double rpm)
        {
            if (rpm < s_yellowColorLowerBoundRpm)
            {
                return s_gradientBlurColor;
            }
            else if (rpm <= s_redColorUpperBoundRpm)
            {
                return GetInbetweenColor(rpm);
            }
            else
            {
                return s_redNeedleGradientColors[0];
            }
        }

        /// <summary>
        /// Blends linearly from the yellow needle colour to the red one across 5500–6999 rpm,
        /// keeping the yellow colour's alpha of 201. Channel values are truncated. For example,
        /// 6250 rpm gives a fraction of about 0.5003 and RGB (255, 98, 20).
        /// </summary>
        internal static Color GetInbetweenColor(double rpm)
        {
            var (minR, minG, minB) = (s_yellowNeedleColor.R, s_yellowNeedleColor.G, s_yellowNeedleColor.B);
            var (maxR, maxG, maxB) = (s_redNeedleColor.R, s_redNeedleColor.G, s_redNeedleColor.B);

            // The denominator is 1499, so the fraction reaches 1.0 at 6999 rpm, the upper bound of
            // the yellow-to-red range.
            var deltaRpm = (rpm - (double)s_yellowColorLowerBoundRpm) / (s_redColorUpperBoundRpm - (double)s_yellowColorLowerBoundRpm);
            var red = (int)(minR + ((maxR - minR) * deltaRpm));
            var green = (int)(minG + ((maxG - minG) * deltaRpm));
            var blue = (int)(minB + ((maxB - minB) * deltaRpm));

            return Color.FromArgb(s_yellowNeedleColor.A, red, green, blue);
        }

        /// <summary>
        /// Returns a fresh antialiased style from the factory on every call, with the given colour
        /// and an optional mask filter.
        /// </summary>
        private IStyle CreateStyle(Color color, IMaskFilter? maskFilter = null)
        {
            var style = m_styleFactory();

            style.Color = color;
            style.AntiAlias = true;

            style.MaskFilter = maskFilter;

            return style;
        }
    }
}
