/*
 * Draws a slanted tachometer: a needle sweeps a quadrilateral band from its left edge to its right
 * edge, with coloured intensity bars, rpm ticks, digit labels and a segmented bar along the
 * bottom. RenderOverlay maps the overlay's rpm to a 0–1 progress with CalculateProgress, and
 * GetVerticalStrokeAt turns any progress into a slanted stroke across the band. Every drawn
 * element is built from those strokes. The parts that depend only on the maximum rpm are recorded
 * once into two pictures and two bottom bar paths, and are rebuilt when the maximum changes. The
 * needle, its clip, its extension and the sweep gradient are rebuilt on every frame. Styles are
 * shared mutable fields whose colour is set just before each draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Common.Renderers;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Osprey.Overlays;
using Autofac;
using Autofac.Features.OwnedInstances;
using Autofac.Util;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.Tacho
{
    /// <summary>
    /// Draws the slanted tachometer. The cached static background and the tick and label
    /// foreground are re-recorded whenever the maximum rpm changes, and the needle
    /// geometry is rebuilt on every render.
    /// </summary>
    public class TachoOverlayRenderer : OverlayRendererBase<ITachoEngineStartStopOverlay>, IDisposable
    {
        /// <summary>
        /// Local design space for all geometry. RenderOverlay scales it uniformly to fit the device
        /// clip, and both cached pictures are recorded at this size.
        /// </summary>
        private static readonly RectangleF s_tachoBounds = new RectangleF(0, 0, 197.82f, 33.02f);

        private readonly IPictureRecorder m_pictureRecorder;
        /// <summary>
        /// Each use takes a fresh owned builder inside a using block, so the builder is released
        /// right after Build returns the path.
        /// </summary>
        private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;

        /// <summary>
        /// Loaded once in the constructor, drawn first into every background picture, and released
        /// in Dispose.
        /// </summary>
        private readonly Owned<IPicture> m_shadowImage;
        /// <summary>
        /// Band outline: 0 is the top-left, 1 the top-right, 2 the bottom-right and 3 the
        /// bottom-left. The top edge 0→1 is slanted, and the bottom edge 3→2 is horizontal at y
        /// 28.2. At progress 0 GetVerticalStrokeAt returns the left edge 0→3, and at progress 1 the
        /// right edge 1→2.
        /// </summary>
        private static readonly PointF[] s_tachoShadowPathPoints = new[]
        {
            new PointF(16.0245f, 8.14889f),
            new PointF(194.899f, 0f),
            new PointF(167.44603f, 28.2f),
            new PointF(0f, 28.2f),
        };
        /// <summary>
        /// Start of the y=0 line from which strokes are cast. The line from here to point 3 passes
        /// through point 0, so progress 0 gives exactly the band's left edge.
        /// </summary>
        private static readonly PointF s_tachoParallelTopLeftPoint = new PointF(22.53695f, 0f);
        /// <summary>
        /// Fraction of the bottom edge used by the linear part up to 3000 rpm: 35.64 / 167.446 ≈
        /// 0.2128. Static initializers run in textual order, so this must stay below
        /// s_tachoShadowPathPoints.
        /// </summary>
        private static readonly float s_progressAtExponentialStart = 35.64f / (s_tachoShadowPathPoints[2].X - s_tachoShadowPathPoints[3].X);

        /// <summary>
        /// Both pictures are null until the first render after SetupRpmDependentValues, and are
        /// then reused every frame.
        /// </summary>
        private IPicture? m_backgroundPicture;
        private IPicture? m_foregroundPicture;

        private const float s_exponentialStart = 3000;
        /// <summary>
        /// Used both as the exponent of the rpm curve above 3000 and as the 1.1 extrapolation
        /// factor that lengthens the needle past both ends of its stroke.
        /// </summary>
        private const double s_exponentialPower = 1.1f;
        /// <summary>
        /// Everything except the bottom bar is drawn shifted down by this amount. A y of -3.14 in
        /// band space is therefore the top of the scaled area.
        /// </summary>
        private const float s_shadowYOffset = 3.14f;
        private const int s_minRpm = 0;

        /// <summary>
        /// Starts at 0, so the first render with a non-zero maximum always runs
        /// SetupRpmDependentValues.
        /// </summary>
        private int m_maxRpm;

        /// <summary>
        /// The needle paths below are assigned on every CreateNeedleData call and hold null! until
        /// the first one.
        /// </summary>
        private IPath m_needlePath = null!;
        private PointF m_needleExtensionBottom;
        private PointF m_needleExtensionTop;
        private IPath m_needleBoundsPath = null!;
        private IPath m_needleExtensionPath = null!;
        private IPath m_needleGradientPath = null!;

        /// <summary>
        /// Stroke colours for the extension line, paired with s_needleExtensionGradientPositions.
        /// The line fades in near the needle's bottom and out towards the top.
        /// </summary>
        private static readonly Color[] s_needleExtensionGradient = new[]
        {
            Color.FromArgb(0, 200, 200, 200),
            Color.FromArgb(20, 200, 200, 200),
            Color.FromArgb(18, 197, 197, 197),
            Color.FromArgb(0, 151, 151, 151),
        };
        private readonly IImageFilter m_needleDropShadowFilter;
        private readonly IStyle m_needleStrokeStyle;
        private readonly IStyle m_needleFillStyle;
        private readonly IStyle m_needleShadowStyle;
        private readonly IStyle m_needleGradientStyle;
        /// <summary>
        /// Three gradient stops that CreateNeedleData overwrites on every frame according to the
        /// rpm.
        /// </summary>
        private readonly Color[] m_needleGradient = new Color[3];
        /// <summary>
        /// Thresholds set in SetupRpmDependentValues: yellow starts 2000 below the maximum and red
        /// starts 1000 below it.
        /// </summary>
        private int m_needleGradientYellowRPM;
        private int m_needleGradientRedRPM;
        /// <summary>
        /// Rpm span over which each colour change blends in. With a maximum of 9000, yellow blends
        /// 7000–7500 and red blends 8000–8500.
        /// </summary>
        private const int s_needleGradientColorChangeRPMBuffer = 500;

        private const float s_needleStrokeLengthenBy = 1.1f;
        /// <summary>
        /// Fraction of the lengthened needle, measured from its bottom end, where the widened
        /// bottom part starts.
        /// </summary>
        private const float s_needleTrianglePosition = 0.22f;
        /// <summary>
        /// Length in band units, along the needle from the triangle point, of the slanted shoulder.
        /// </summary>
        private const float s_needleTriangleHeight = 2f;
        /// <summary>
        /// Perpendicular width, in band units, of the widened bottom part of the needle.
        /// </summary>
        private const float s_needleTriangleWidth = 1f;

        /// <summary>
        /// Progress half-width of the clip quad around the needle. It trims the lengthened needle
        /// back to the band.
        /// </summary>
        private const float s_needleBoundsSize = 0.03f;

        private static readonly float[] s_needleExtensionGradientPositions = new []
        {
            0f,
            0.1229f,
            0.4981f,
            1f,
        };

        private static readonly Color s_needleGradientWhite = Color.FromArgb(186, 255, 255, 255);
        private static readonly Color s_needleGradientBlack = Color.FromArgb(128, 0, 0, 0);
        private static readonly Color s_needleGradientYellow = Color.FromArgb(243, 181, 3);
        private static readonly Color s_needleGradientDarkYellow = Color.FromArgb(128, 94, 0);
        private static readonly Color s_needleGradientLightRed = Color.FromArgb(200, 198, 100, 100);
        private static readonly Color s_needleGradientRed = Color.FromArgb(168, 0, 11);
        private static readonly float[] s_needleGradientPositions = new[]
        {
            0f,
            0.5f,
            1f,
        };
        /// <summary>
        /// Offset from the needle's top point to the sweep gradient's end point. The red vector
        /// below is added to the needle's bottom point instead.
        /// </summary>
        private static readonly PointF s_needleGradientVector = new PointF(-4f, 60f);
        private static readonly PointF s_needleGradientRedVector = new PointF(-2f, -30f);

        private PointF m_needleGradientStart;
        private PointF m_needleGradientEnd;

        /// <summary>
        /// Both constants shape how far the intensity bar border gradient reaches; DrawIntensityBar
        /// divides the first by the slope raised to the second.
        /// </summary>
        private const float s_intensityBarGradientEndPointMoveBy = 0.65f;
        private const float s_intensityBarGradientEndPointAngleFactor = 10f;

        private static readonly Color s_blueIntensityBarFillColor = Color.FromArgb(255, 1, 15, 22);
        private static readonly Color s_blueIntensityBarBorderColor = Color.FromArgb(255, 1, 31, 48);
        private static readonly Color s_yellowIntensityBarFillColor = Color.FromArgb(255, 20, 17, 7);
        private static readonly Color s_yellowIntensityBarBorderColor = Color.FromArgb(117, 102, 91, 0);
        private static readonly Color s_redIntensityBarFillColor = Color.FromArgb(255, 38, 8, 15);
        private static readonly Color s_redIntensityBarBorderColor = Color.FromArgb(201, 124, 0, 0);
        /// <summary>
        /// Only maximums of 9000 and 7000 have entries, and any other maximum makes
        /// CreateBackgroundPicture throw KeyNotFoundException. Each list covers back-to-back rpm
        /// ranges that end exactly at the maximum.
        /// </summary>
        private static readonly Dictionary<int, TachoIntensityBarDetails[]> s_maxRpmToIntensityBarsLookup = new Dictionary<int, TachoIntensityBarDetails[]>
        {
            {
                9000, new[]
                {
                    new TachoIntensityBarDetails(6000, 6250, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6250, 6500, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6500, 6750, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6750, 7000, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(7000, 7250, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(7250, 7500, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(7500, 7750, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(7750, 8000, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(8000, 8250, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(8250, 8500, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(8500, 8750, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(8750, 9000, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                }
            },
            {
                7000, new[]
                {
                    new TachoIntensityBarDetails(4000, 4200, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(4200, 4400, s_blueIntensityBarFillColor, s_blueIntensityBarBorderColor),
                    new TachoIntensityBarDetails(4400, 4600, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(4600, 4800, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(4800, 5000, s_yellowIntensityBarFillColor, s_yellowIntensityBarBorderColor),
                    new TachoIntensityBarDetails(5000, 5200, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(5200, 5400, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(5400, 5600, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(5600, 5800, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(5800, 6000, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6000, 6200, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6200, 6400, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6400, 6600, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6600, 6800, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                    new TachoIntensityBarDetails(6800, 7000, s_redIntensityBarFillColor, s_redIntensityBarBorderColor),
                }
            },
        };
        /// <summary>
        /// Stop positions for each bar's BorderGradient colours.
        /// </summary>
        private static readonly float[] s_intensityBarBorderPositions = new []
        {
            0f,
            0.5f,
            1f,
        };

        private readonly IStyle m_intensityBarFillStyle;
        private readonly IStyle m_intensityBarBorderStyle;

        private const int s_rpmBetweenTicks = 1000;

        /// <summary>
        /// Subtracted from the perpendicular shift of every tick so that the ticks sit slightly
        /// left of a full stroke-width offset.
        /// </summary>
        private const float s_tickAndDotFudgeAmount = 0.05f;

        private static readonly Color s_tickColor0 = Color.FromArgb(128, 187, 187, 187);
        private static readonly Color s_tickColor1000 = Color.FromArgb(179, 187, 187, 187);
        private static readonly Color s_tickColor2000 = Color.FromArgb(204, 187, 187, 187);
        private static readonly Color s_tickColor3000 = Color.FromArgb(230, 187, 187, 187);
        private static readonly Color s_tickColorWhite = Color.FromArgb(255, 255, 255, 255);
        private static readonly Color s_tickColorBlue = Color.FromArgb(255, 39, 147, 213);
        private static readonly Color s_tickColorRed = Color.FromArgb(255, 221, 0, 0);

        /// <summary>
        /// These y values are in band space before the shadow translate. DrawRpmTickAndDot finds
        /// the points where each stroke crosses them.
        /// </summary>
        private const float s_dotBottomYPosition = 26.41f;
        private const float s_dotTopYPosition = 26f;
        private const float s_tickBottomYPosition = 13.13f;
        private const float s_tickDistanceFromTop = 4;

        private readonly IStyle m_tickAndDotStyle;
        /// <summary>
        /// Filled by CreateForegroundPicture with each label's anchor: the top of its dot, raised
        /// and shifted by the offsets below. There is one entry per 1000 rpm, counting 0.
        /// </summary>
        private PointF[] m_rpmTextPositions;
        private float[] m_rpmTextOffsets;

        private const string s_fontFamily = "gm_font_family_meltadex_zerv_regular";
        /// <summary>
        /// The gap between line height and text size (16 − 13.46 = 2.54) is how far each label is
        /// raised above its dot.
        /// </summary>
        private const float s_rpmTextSize = 13.46f;
        private const float s_rpmTextLineHeight = 16f;

        private readonly TextStyle m_rpmTextFillStyle;
        private readonly TextStyle m_rpmTextStrokeStyle;

        /// <summary>
        /// Built lazily by DrawBottomBar and set back to null when the maximum changes.
        /// </summary>
        private IPath? m_bottomBarBluePath;
        private IPath? m_bottomBarRedPath;
        private PointF m_needlePositionForBottomBar;
        /// <summary>
        /// Used without the shadow translate, because DrawBottomBar runs after the inner Restore.
        /// </summary>
        private const float s_bottomBarsYOffset = 32.52f;
        private const float s_bottomBarXGap = 1f;
        private static readonly Color s_bottomBarYellow = Color.FromArgb(235, 183, 30);
        private static readonly Color s_bottomBarRed = Color.FromArgb(221, 0, 0);

        /// <summary>
        /// First rpm drawn red in the bottom bar. It must be a multiple of 1000 below the maximum,
        /// because CreateBottomBarPaths only builds the blue path when its loop hits this value
        /// exactly.
        /// </summary>
        private static readonly Dictionary<int, int> s_mapRpmToBottomBarColorChangeRpmLookup = new Dictionary<int, int>
        {
            {
                9000, 8000
            },
            {
                7000, 5000
            },
        };
        private readonly IStyle m_bottomBarStyle;

        private const string s_shadowResourceName =
            "GalriRa.Overlays.Performance.Osprey.serialized.evtenix_tacho_shadow.svg.picture";

        /// <summary>
        /// Makes a repeated Dispose a no-op.
        /// </summary>
        private bool m_isDisposed;

        /// <summary>
        /// Only the recorder and the path builder factory are kept. The other dependencies are used
        /// here to build the shadow picture, the filter and the styles.
        /// </summary>
        public TachoOverlayRenderer(PictureFactory pictureFactory,
            IFontRegistrar fontRegistrar,
            IPictureRecorder pictureRecorder,
            Func<IStyle> styleFactory,
            Func<Owned<IPathBuilder>> pathBuilderFactory,
            IImageFilterFactory imageFilterFactory)
        {
            ThrowHelper.ThrowIfNull(pictureFactory, nameof(pictureFactory));
            ThrowHelper.ThrowIfNull(styleFactory, nameof(styleFactory));
            ThrowHelper.ThrowIfNull(fontRegistrar, nameof(fontRegistrar));
            ThrowHelper.ThrowIfNull(imageFilterFactory, nameof(imageFilterFactory));

            m_pictureRecorder = ThrowHelper.ThrowIfNull(pictureRecorder, nameof(pictureRecorder));
            m_pathBuilderFactory = ThrowHelper.ThrowIfNull(pathBuilderFactory, nameof(pathBuilderFactory));
            
            m_shadowImage = OspreyRendererHelper.CreatePicture(pictureFactory, s_shadowResourceName);

            // The drop-shadow filter is attached to the needle shadow style and released in
            // Dispose.
            m_needleDropShadowFilter = imageFilterFactory.CreateDropShadowOnly(0.5f, 0, 1.05f, 1.05f, Color.Black);

            m_needleStrokeStyle = styleFactory();
            m_needleStrokeStyle.Color = Color.White;
            m_needleStrokeStyle.StrokeWidth = 0.45f;
            m_needleStrokeStyle.AntiAlias = true;
            m_needleStrokeStyle.FillStyle = FillStyle.Stroke;

            m_needleFillStyle = styleFactory();
            m_needleFillStyle.Color = Color.White;
            m_needleFillStyle.AntiAlias = true;
            m_needleFillStyle.FillStyle = FillStyle.Fill;

            // Drawn before the needle's stroke and fill, so that only its filtered shadow shows
            // behind the white needle.
            m_needleShadowStyle = styleFactory();
            m_needleShadowStyle.Color = Color.Black;
            m_needleShadowStyle.StrokeWidth = 0.45f;
            m_needleShadowStyle.AntiAlias = true;
            m_needleShadowStyle.FillStyle = FillStyle.Stroke;
            m_needleShadowStyle.ImageFilter = m_needleDropShadowFilter;

            m_needleGradientStyle = styleFactory();
            m_needleGradientStyle.Color = Color.White;
            m_needleGradientStyle.AntiAlias = true;
            m_needleGradientStyle.FillStyle = FillStyle.Fill;

            // Has no fixed colour; DrawIntensityBar sets one from the bar details before each
            // fill.
            m_intensityBarFillStyle = styleFactory();
            m_intensityBarFillStyle.AntiAlias = true;
            m_intensityBarFillStyle.FillStyle = FillStyle.Fill;

            m_intensityBarBorderStyle = styleFactory();
            m_intensityBarBorderStyle.Color = Color.White;
            m_intensityBarBorderStyle.StrokeWidth = 1f;
            m_intensityBarBorderStyle.AntiAlias = true;
            m_intensityBarBorderStyle.FillStyle = FillStyle.Stroke;

            // Its colour is set per tick in DrawRpmTickAndDot.
            m_tickAndDotStyle = styleFactory();
            m_tickAndDotStyle.StrokeWidth = 0.5f;
            m_tickAndDotStyle.AntiAlias = true;
            m_tickAndDotStyle.FillStyle = FillStyle.Stroke;

            m_bottomBarStyle = styleFactory();
            m_bottomBarStyle.StrokeWidth = 0.5f;
            m_bottomBarStyle.AntiAlias = true;
            m_bottomBarStyle.FillStyle = FillStyle.Stroke;

            // Labels are drawn with the black stroke style first and this white fill on top. The
            // fill colour is replaced per label by GetFontColor.
            m_rpmTextFillStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.White,
                TextSize = s_rpmTextSize,
                AntiAlias = true,
                FillStyle = FillStyle.Fill,
            };
            m_rpmTextStrokeStyle = new TextStyle(fontRegistrar)
            {
                FontFamily = s_fontFamily,
                Color = Color.Black,
                TextSize = s_rpmTextSize,
                FillStyle = FillStyle.Stroke,
                AntiAlias = true,
                StrokeWidth = 1f,
            };
        }

        /// <summary>
        /// Releases the shadow picture, both cached pictures, the recorder and the filter once, and
        /// only when called with disposing true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                m_shadowImage.Dispose();
                m_backgroundPicture?.Dispose();
                m_foregroundPicture?.Dispose();
                m_pictureRecorder.Dispose();
                m_needleDropShadowFilter.Dispose();
            }
        }

        /// <summary>
        /// Standard dispose pattern. Finalization is suppressed after the managed resources are
        /// released.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Drawing order: background, sweep gradient, foreground ticks and labels, needle
        /// extension, clipped needle, then the bottom bar outside the shadow translate. Each layer
        /// covers the ones before it.
        /// </summary>
        protected override void RenderOverlay(ITachoEngineStartStopOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            // Everything derived from the maximum is rebuilt only when it changes, so pictures and
            // paths are reused between frames.
            if (m_maxRpm != overlay.MaximumRpm)
            {
                m_maxRpm = overlay.MaximumRpm;
                // This also clears m_backgroundPicture and the bottom bar paths, so they are built
                // again for the new maximum.
                SetupRpmDependentValues();
            }
            
            Rectangle bounds = canvas.GetDeviceClipBounds();
            // A NaN rpm is drawn as 0, and any other value is clamped to 0..maximum, so progress
            // stays within 0..1.
            double rpm = double.IsNaN(overlay.Rpm) ? 0 : Math.Clamp(overlay.Rpm, 0, m_maxRpm);

            // Uniform scale that fits the band into the clip. For example, 400×100 gives
            // min(2.022, 3.028) = 2.022, so there is spare height and no distortion.
            float scale = Math.Min(bounds.Width / s_tachoBounds.Width, bounds.Height / s_tachoBounds.Height);
            // The outer save undoes NormalizeBounds at the end. The inner save below undoes only
            // the shadow offset.
            canvas.Save();
            canvas.NormalizeBounds(bounds.Location, scale);
            
            canvas.Save();
            canvas.Translate(0f, s_shadowYOffset);

            // The needle data is computed before drawing starts. The sweep gradient, the extension
            // and the bottom bar clip all read the fields it sets.
            double progress = CalculateProgress(rpm, m_maxRpm);
            CreateNeedleData(progress, rpm);

            if (m_backgroundPicture == null)
            {
                m_backgroundPicture = CreateBackgroundPicture();
            }

            canvas.DrawPicture(m_backgroundPicture);

            // Fills from the left edge up to the needle. It is drawn above the background but
            // below the foreground, so the ticks and labels stay visible over it.
            canvas.DrawLinearGradient(m_needleGradientPath, m_needleGradientStart, m_needleGradientEnd, m_needleGradient, s_needleGradientPositions, TileMode.Clamp, m_needleGradientStyle);

            if (m_foregroundPicture == null)
            {
                m_foregroundPicture = CreateForegroundPicture();
            }

            canvas.DrawPicture(m_foregroundPicture);
            
            canvas.DrawLinearGradient(m_needleExtensionPath, m_needleExtensionTop, m_needleExtensionBottom, s_needleExtensionGradient, s_needleExtensionGradientPositions, TileMode.Clamp, m_needleStrokeStyle);

            // The clip quad trims the needle, which is lengthened 10% past each end, back to the
            // band. The shadow, stroke and fill are then layered inside it.
            canvas.Save();
            canvas.ClipPath(m_needleBoundsPath, ClipOperation.Intersect);
            canvas.DrawPath(m_needlePath, m_needleShadowStyle);
            canvas.DrawPath(m_needlePath, m_needleStrokeStyle);
            canvas.DrawPath(m_needlePath, m_needleFillStyle);
            canvas.Restore();
            
            // The shadow offset is removed here, so the bottom bar is positioned in the unshifted,
            // normalized space.
            canvas.Restore();

            DrawBottomBar(canvas, bounds, rpm);

            canvas.Restore();
        }

        /// <summary>
        /// Rebuilds the label arrays and colour thresholds for m_maxRpm and drops every cached
        /// picture and path, so each one is rebuilt for the new maximum on the next use.
        /// </summary>
        private void SetupRpmDependentValues()
        {
            // One slot per whole thousand including 0. A maximum of 9000 gives 10 labels, 0 to 9.
            m_rpmTextPositions = new PointF[(m_maxRpm / s_rpmBetweenTicks) + 1];
            m_rpmTextOffsets = new float[(m_maxRpm / s_rpmBetweenTicks) + 1];

            // Each label is centred on the width of "0": a narrower digit is shifted right by half
            // the width difference.
            float zeroWidth = RendererHelper.MeasureTextWidth("0", m_rpmTextStrokeStyle);
            for (int i = 0; i < m_rpmTextOffsets.Length; ++i)
            {
                float rpmWidth = RendererHelper.MeasureTextWidth($"{i}", m_rpmTextStrokeStyle);
                m_rpmTextOffsets[i] = (zeroWidth - rpmWidth) / 2;
            }

            m_needleGradientYellowRPM = m_maxRpm - 2000;
            m_needleGradientRedRPM = m_maxRpm - s_rpmBetweenTicks;

            // The old pictures are disposed before their references are dropped. The paths are
            // only dropped.
            m_foregroundPicture?.Dispose();
            m_foregroundPicture = null;
            m_backgroundPicture?.Dispose();
            m_backgroundPicture = null;
            m_bottomBarBluePath = null;
            m_bottomBarRedPath = null;
        }

        /// <summary>
        /// Records the shadow image and every intensity bar for the current maximum into one
        /// picture in band space.
        /// </summary>
        private IPicture CreateBackgroundPicture()
        {
            using (var canvas = m_pictureRecorder.BeginRecording(s_tachoBounds))
            {
                canvas.DrawPicture(m_shadowImage.Value);

                // Throws KeyNotFoundException for any maximum that has no entry in the lookup.
                var intensityBarDetails = s_maxRpmToIntensityBarsLookup[m_maxRpm];
                for (int i = 0; i < intensityBarDetails.Length; ++i)
                {
                    DrawIntensityBar(canvas, intensityBarDetails, i);
                }
                
                return m_pictureRecorder.EndRecording();
            }
        }

        /// <summary>
        /// Records ticks, dots and digit labels. It also fills m_rpmTextPositions as a side effect.
        /// </summary>
        private IPicture CreateForegroundPicture()
        {
            using (var canvas = m_pictureRecorder.BeginRecording(s_tachoBounds))
            {
                for (int i = 0; i < m_rpmTextPositions.Length; ++i)
                {
                    // The dot top is moved up by the line-height gap and right by the centring
                    // offset to give the label's anchor.
                    m_rpmTextPositions[i] = DrawRpmTickAndDot(canvas, i * s_rpmBetweenTicks);
                    m_rpmTextPositions[i].Y -= s_rpmTextLineHeight - s_rpmTextSize;
                    m_rpmTextPositions[i].X += m_rpmTextOffsets[i];
                }

                // Labels go in a second loop so that every label is drawn over all the ticks.
                for (int i = 0; i < m_rpmTextPositions.Length; ++i)
                {
                    string rpmText = $"{i}";
                    // Mutates the shared fill style. This is safe to reuse only because the style
                    // is set again before each label.
                    m_rpmTextFillStyle.Color = GetFontColor(i * s_rpmBetweenTicks, m_maxRpm);
                    canvas.DrawText(rpmText,
                        m_rpmTextPositions[i].X,
                        m_rpmTextPositions[i].Y,
                        m_rpmTextStrokeStyle);

                    canvas.DrawText(rpmText,
                        m_rpmTextPositions[i].X,
                        m_rpmTextPositions[i].Y,
                        m_rpmTextFillStyle);
                }

                return m_pictureRecorder.EndRecording();
            }
        }

        /// <summary>
        /// Draws the full blue and red bar segments, then redraws them in the rpm colour, clipped
        /// to end at the needle. This leaves the base colours visible to the right of the needle.
        /// </summary>
        private void DrawBottomBar(ICanvas canvas, RectangleF bounds, double rpm)
        {
            if (m_bottomBarBluePath == null)
            {
                CreateBottomBarPaths();
            }

            // Base colours use the tick blue and red, matching the label colours near the maximum.
            m_bottomBarStyle.Color = s_tickColorBlue;
            canvas.DrawPath(m_bottomBarBluePath, m_bottomBarStyle);
            m_bottomBarStyle.Color = s_tickColorRed;
            canvas.DrawPath(m_bottomBarRedPath, m_bottomBarStyle);

            // Same thresholds and 500 rpm blend as the needle. With a maximum of 9000 and rpm
            // 7250, progress is 0.5, giving a colour halfway from white to yellow. At rpm 8600,
            // progress is 1.2, and Lerp clamps it to full red.
            if (rpm < m_needleGradientYellowRPM)
            {
                m_bottomBarStyle.Color = s_tickColorWhite;
            }
            else if (rpm < m_needleGradientRedRPM)
            {
                double progress = (rpm - m_needleGradientYellowRPM) / s_needleGradientColorChangeRPMBuffer;
                m_bottomBarStyle.Color = Lerp(s_tickColorWhite, s_bottomBarYellow, progress);
            }
            else
            {
                double progress = (rpm - m_needleGradientRedRPM) / s_needleGradientColorChangeRPMBuffer;
                m_bottomBarStyle.Color = Lerp(s_bottomBarYellow, s_bottomBarRed, progress);
            }

            // The rectangle keeps bounds' origin, and its width becomes the needle bottom's x.
            // Only x is used, so the needle's shadow y offset has no effect here.
            bounds.Width = m_needlePositionForBottomBar.X;

            canvas.Save();
            canvas.ClipRect(bounds, ClipOperation.Intersect);
            canvas.DrawPath(m_bottomBarBluePath, m_bottomBarStyle);
            canvas.DrawPath(m_bottomBarRedPath, m_bottomBarStyle);
            canvas.Restore();
        }

        /// <summary>
        /// Builds, for the current progress, the needle outline, its clip quad, the extension line,
        /// the sweep fill region and its gradient. It also records the needle's bottom point for
        /// the bottom bar.
        /// </summary>
        private void CreateNeedleData(double progress, double rpm)
        {
            // Item1 is the point on the slanted top edge, and Item2 is the point on the bottom
            // line at y 28.2.
            var vertical = GetVerticalStrokeAt(progress);

            // Extrapolation with factor 1.1: Item1 lies 10% of the stroke length beyond the top,
            // and Item2 lies 10% beyond the bottom.
            var narrowParallels = (
                Lerp(vertical.Item2, vertical.Item1, s_exponentialPower),
                Lerp(vertical.Item1, vertical.Item2, s_exponentialPower)
            );

            // 22% of the way from the lengthened bottom end towards the top end.
            PointF needleTrianglePoint = Lerp(narrowParallels.Item2, narrowParallels.Item1, s_needleTrianglePosition);

            m_needlePath = null!;
            using (var path = m_pathBuilderFactory())
            {
                // The point 2 units from the triangle point towards the bottom end, found by
                // dividing the wanted distance by the segment length.
                PointF referencePoint = Lerp(needleTrianglePoint, narrowParallels.Item2, s_needleTriangleHeight / (Math.Sqrt(Math.Pow(needleTrianglePoint.X - narrowParallels.Item2.X, 2) + Math.Pow(needleTrianglePoint.Y - narrowParallels.Item2.Y, 2))));

                // The slope of the line perpendicular to the needle: the direction vector (dx, dy)
                // turned to (-dy, dx) gives dy/dx = (x2 − x1)/(y1 − y2).
                float slope = (narrowParallels.Item2.X - narrowParallels.Item1.X) / (narrowParallels.Item1.Y - narrowParallels.Item2.Y);
                float yIntercept = referencePoint.Y - referencePoint.X * slope;
                // The x step that moves exactly the needle width (1) along that perpendicular: w /
                // √(1 + slope²). Subtracting it moves a point 1 unit to the left side.
                float xDifferenceBetweenLines = (float)(Math.Sqrt(Math.Pow(s_needleTriangleWidth, 2) / (1 + Math.Pow(slope, 2))));
                referencePoint.X = referencePoint.X - xDifferenceBetweenLines;
                referencePoint.Y = slope * referencePoint.X + yIntercept;

                // The bottom end is moved by the same perpendicular step. With the shifted
                // reference point, this forms the widened bottom strip.
                yIntercept = narrowParallels.Item2.Y - narrowParallels.Item2.X * slope;
                PointF needlePoint1Transformed = new PointF(narrowParallels.Item2.X - xDifferenceBetweenLines, slope * (narrowParallels.Item2.X - xDifferenceBetweenLines) + yIntercept);

                // Outline: the thin line from bottom to top, back down to the triangle point, a
                // slanted shoulder out to the widened side, then down to the shifted bottom end.
                m_needlePath = path.Value.MoveTo(narrowParallels.Item2)
                    .LineTo(narrowParallels.Item1)
                    .LineTo(needleTrianglePoint)
                    .LineTo(referencePoint)
                    .LineTo(needlePoint1Transformed)
                    .Close()
                    .Build();
            }

            // Strokes at progress ±0.03, clamped so that near 0 or 1 the quad collapses on one
            // side instead of leaving the band.
            var extensionVertical = GetVerticalStrokeAt(Math.Clamp(progress - s_needleBoundsSize, 0, 1));
            var extensionVertical2 = GetVerticalStrokeAt(Math.Clamp(progress + s_needleBoundsSize, 0, 1));
            // Parameter along bottom→top where the needle's line reaches y = −3.14. Since the top
            // is at y ≥ 0, t exceeds 1 and the extension runs past the top edge to the top of the
            // scaled area.
            float t = (-s_shadowYOffset - vertical.Item2.Y) / (vertical.Item1.Y - vertical.Item2.Y);
            m_needleExtensionBottom = vertical.Item2;
            m_needleExtensionTop = new PointF(vertical.Item2.X + (vertical.Item1.X - vertical.Item2.X) * t, -s_shadowYOffset);
            
            m_needleExtensionPath = null!;
            using (var path = m_pathBuilderFactory())
            {
                m_needleExtensionPath = path.Value.MoveTo(m_needleExtensionBottom)
                    .LineTo(m_needleExtensionTop)
                    .Build();
            }

            // Quad between the two neighbouring strokes. RenderOverlay clips the needle to it.
            m_needleBoundsPath = null!;
            using (var path = m_pathBuilderFactory())
            {
                m_needleBoundsPath = path.Value.MoveTo(extensionVertical.Item1)
                    .LineTo(extensionVertical2.Item1)
                    .LineTo(extensionVertical2.Item2)
                    .LineTo(extensionVertical.Item2)
                    .Close()
                    .Build();
            }

            // Region from the band's left edge (points 0 and 3) to the needle. It is filled with
            // the sweep gradient.
            m_needleGradientPath = null!;
            using (var path = m_pathBuilderFactory())
            {
                m_needleGradientPath = path.Value.MoveTo(s_tachoShadowPathPoints[0])
                    .LineTo(vertical.Item1)
                    .LineTo(vertical.Item2)
                    .LineTo(s_tachoShadowPathPoints[3])
                    .Close()
                    .Build();
            }

            // By default the gradient runs from the needle's top point towards (−4, +60) from it.
            // It is only moved in the red branch.
            m_needleGradientStart = vertical.Item1;
            m_needleGradientEnd = vertical.Item1;
            
            m_needleGradientEnd.X += s_needleGradientVector.X;
            m_needleGradientEnd.Y += s_needleGradientVector.Y;
            
            // With a maximum of 9000: below 7000 the stops are white/black; from 7000 they blend
            // to yellow, fully yellow by 7500; from 8000 they blend to red, fully red by 8500.
            if (rpm < m_needleGradientYellowRPM)
            {
                m_needleGradient[0] = s_needleGradientWhite;
                m_needleGradient[1] = s_needleGradientBlack;
                m_needleGradient[2] = s_needleGradientBlack;
            }
            else if (rpm < m_needleGradientRedRPM)
            {
                double mixAmount = (rpm - m_needleGradientYellowRPM) / s_needleGradientColorChangeRPMBuffer;
                m_needleGradient[0] = Lerp(s_needleGradientWhite, s_needleGradientYellow, mixAmount);
                m_needleGradient[1] = Lerp(s_needleGradientBlack, s_needleGradientDarkYellow, mixAmount);
                m_needleGradient[2] = Lerp(s_needleGradientBlack, s_needleGradientDarkYellow, mixAmount);
            }
            else
            {
                double mixAmount = Math.Clamp((rpm - m_needleGradientRedRPM) / s_needleGradientColorChangeRPMBuffer, 0, 1);
                m_needleGradient[0] = Lerp(s_needleGradientYellow, s_needleGradientRed, mixAmount);
                m_needleGradient[1] = Lerp(s_needleGradientDarkYellow, s_needleGradientRed, mixAmount);
                m_needleGradient[2] = Lerp(s_needleGradientDarkYellow, s_needleGradientLightRed, mixAmount);

                // In the red zone the gradient axis also blends from the top-based axis towards
                // one that runs from 30 units above the needle bottom down to the bottom itself.
                PointF newStartPoint = vertical.Item2;
                newStartPoint.X += s_needleGradientRedVector.X;
                newStartPoint.Y += s_needleGradientRedVector.Y;
                PointF newEndPoint = vertical.Item2;
                m_needleGradientStart = Lerp(m_needleGradientStart, newStartPoint, mixAmount);
                m_needleGradientEnd = Lerp(m_needleGradientEnd, newEndPoint, mixAmount);
            }
            
            // Read by DrawBottomBar to set the clip width.
            m_needlePositionForBottomBar = vertical.Item2;
        }

        /// <summary>
        /// Draws one bar as the quad between the strokes at its start and end rpm, filled with the
        /// bar's colour and edged with a gradient border.
        /// </summary>
        private void DrawIntensityBar(ICanvas canvas, TachoIntensityBarDetails[] intensityBarDetails, int intensityBarDetailsIndex)
        {
            double yellowStartProgress = CalculateProgress(intensityBarDetails[intensityBarDetailsIndex].StartRpm, m_maxRpm);
            double yellowEndProgress = CalculateProgress(intensityBarDetails[intensityBarDetailsIndex].EndRpm, m_maxRpm);

            var startVertical = GetVerticalStrokeAt(yellowStartProgress);
            var endVertical = GetVerticalStrokeAt(yellowEndProgress);

            // Every bar except the last is shortened on its right by the border width, at the top
            // along the slanted edge and at the bottom along x. This leaves neighbouring bars
            // separated.
            if (intensityBarDetails[intensityBarDetailsIndex].EndRpm != m_maxRpm)
            {
                float extraOverlapAmount = m_intensityBarBorderStyle.StrokeWidth;
                float distance = (float)Math.Sqrt(Math.Pow(endVertical.Item1.X - startVertical.Item1.X, 2) + Math.Pow(endVertical.Item1.Y - startVertical.Item1.Y, 2));
                float progressToMovePoint = extraOverlapAmount / distance;
                
                endVertical.Item1 = Lerp(endVertical.Item1, startVertical.Item1, progressToMovePoint);
                endVertical.Item2.X -= extraOverlapAmount;
            }

            // Perpendicular to the start stroke, written as dy/dx for a line through the stroke's
            // top point.
            float slope = (startVertical.Item1.X - startVertical.Item2.X) / (startVertical.Item2.Y - startVertical.Item1.Y);
            float yIntercept = startVertical.Item1.Y - slope * startVertical.Item1.X;
            // With slope 1 the end point lies 0.65 units right of the start. Because of the 10th
            // power, slopes above 1 pull it closer and slopes below 1 push it further.
            float gradientStartX = startVertical.Item1.X + s_intensityBarGradientEndPointMoveBy / (float)Math.Pow(slope, s_intensityBarGradientEndPointAngleFactor);

            PointF gradientStart = startVertical.Item1;
            PointF gradientEnd = new PointF(gradientStartX, slope * gradientStartX + yIntercept);

            IPath intensityBarPath = null!;
            using (var path = m_pathBuilderFactory())
            {
                intensityBarPath = path.Value.MoveTo(startVertical.Item1)
                    .LineTo(startVertical.Item2)
                    .LineTo(endVertical.Item2)
                    .LineTo(endVertical.Item1)
                    .Close()
                    .Build();
            }

            m_intensityBarFillStyle.Color = intensityBarDetails[intensityBarDetailsIndex].FillColor;
            canvas.DrawPath(intensityBarPath, m_intensityBarFillStyle);
            
            // The border stroke is clipped to the bar's own outline, so only its inner half is
            // visible and it never spills onto a neighbour.
            canvas.Save();
            canvas.ClipPath(intensityBarPath, ClipOperation.Intersect);
            canvas.DrawLinearGradient(intensityBarPath, gradientStart, gradientEnd, intensityBarDetails[intensityBarDetailsIndex].BorderGradient, s_intensityBarBorderPositions, TileMode.Clamp, m_intensityBarBorderStyle);
            canvas.Restore();
        }

        /// <summary>
        /// Draws a tick and a short dot stroke on the slanted stroke for the given rpm, and returns
        /// the dot's top point as the label anchor.
        /// </summary>
        private PointF DrawRpmTickAndDot(ICanvas canvas, int rpm)
        {
            double rpmProgress = CalculateProgress(rpm, m_maxRpm);
            var color = GetTickAndDotColor(rpm, m_maxRpm);
            var vertical = GetVerticalStrokeAt(rpmProgress);

            // The perpendicular slope and x step for a move of one stroke width. Only x is
            // shifted, so the whole stroke moves sideways, less the fudge amount.
            float slope = (vertical.Item1.X - vertical.Item2.X) / (vertical.Item2.Y - vertical.Item1.Y);
            float xDifferenceBetweenLines = (float)(Math.Sqrt(Math.Pow(m_tickAndDotStyle.StrokeWidth, 2) / (1 + Math.Pow(slope, 2))));

            vertical.Item1.X += xDifferenceBetweenLines - s_tickAndDotFudgeAmount;
            vertical.Item2.X += xDifferenceBetweenLines - s_tickAndDotFudgeAmount;

            // Each fraction is the parameter at which the stroke crosses a fixed y: (top.Y −
            // y)/(top.Y − bottom.Y).
            float dotBottomProgress = (vertical.Item1.Y - s_dotBottomYPosition) / (vertical.Item1.Y - vertical.Item2.Y);
            float dotTopProgress = (vertical.Item1.Y - s_dotTopYPosition) / (vertical.Item1.Y - vertical.Item2.Y);
            float tickBottomProgress = (vertical.Item1.Y - s_tickBottomYPosition) / (vertical.Item1.Y - vertical.Item2.Y);
            // A fixed 4 units measured along the stroke from the top edge, not a y position, so
            // the tick ends at the same distance below the slanted edge.
            float tickDistanceFromTopProgress = s_tickDistanceFromTop / (float)Math.Sqrt(Math.Pow(vertical.Item2.X - vertical.Item1.X, 2) + Math.Pow(vertical.Item2.Y - vertical.Item1.Y, 2));

            PointF dotBottom = Lerp(vertical.Item1, vertical.Item2, dotBottomProgress);
            PointF dotTop = Lerp(vertical.Item1, vertical.Item2, dotTopProgress);
            PointF tickBottom = Lerp(vertical.Item1, vertical.Item2, tickBottomProgress);
            PointF tickDistanceFromTop = Lerp(vertical.Item1, vertical.Item2, tickDistanceFromTopProgress);
            
            IPath tickAndDotPath = null!;
            using (var path = m_pathBuilderFactory())
            {
                // Two separate subpaths in one path: the dot from y 26.41 to 26, and the tick from
                // y 13.13 up to 4 units below the top.
                tickAndDotPath = path.Value.MoveTo(dotBottom)
                    .LineTo(dotTop)
                    .MoveTo(tickBottom)
                    .LineTo(tickDistanceFromTop)
                    .Build();
            }

            m_tickAndDotStyle.Color = color;
            canvas.DrawPath(tickAndDotPath, m_tickAndDotStyle);
            return dotTop;
        }

        /// <summary>
        /// Builds one horizontal segment per 1000 rpm at y 32.52. Segments below the colour-change
        /// rpm go into the blue path and the rest into the red path. With a maximum of 9000 that
        /// gives 8 blue segments and 1 red; with 7000, 5 blue and 2 red.
        /// </summary>
        private void CreateBottomBarPaths()
        {
            using (var bluePath = m_pathBuilderFactory())
            using (var redPath = m_pathBuilderFactory())
            {
                for (int rpm = 0; rpm < m_maxRpm; rpm += s_rpmBetweenTicks)
                {
                    double progress = CalculateProgress(rpm, m_maxRpm);
                    double toProgress = CalculateProgress(rpm + s_rpmBetweenTicks, m_maxRpm);

                    // The same progress curve is mapped onto the bottom edge's x range, 0 to
                    // 167.446.
                    PointF start = new PointF(s_tachoShadowPathPoints[3].X + (s_tachoShadowPathPoints[2].X - s_tachoShadowPathPoints[3].X) * (float)progress, s_bottomBarsYOffset);
                    PointF to = new PointF(s_tachoShadowPathPoints[3].X + (s_tachoShadowPathPoints[2].X - s_tachoShadowPathPoints[3].X) * (float)toProgress, s_bottomBarsYOffset);
                    
                    // A 1 unit gap separates segments; the last segment runs to the band's right
                    // end.
                    if (rpm + s_rpmBetweenTicks != m_maxRpm)
                    {
                        to.X -= s_bottomBarXGap;
                    }

                    if (rpm < s_mapRpmToBottomBarColorChangeRpmLookup[m_maxRpm])
                    {
                        bluePath.Value.MoveTo(start)
                            .LineTo(to);
                    }
                    else
                    {
                        if (rpm == s_mapRpmToBottomBarColorChangeRpmLookup[m_maxRpm])
                        {
                            // The blue path is built only when the loop reaches the change rpm
                            // exactly, so every blue segment is already added by then.
                            m_bottomBarBluePath = bluePath.Value.Build();
                        }
                        
                        redPath.Value.MoveTo(start)
                            .LineTo(to);
                    }
                }

                // Built after the loop, so it holds every segment from the change rpm to the
                // maximum.
                m_bottomBarRedPath = redPath.Value.Build();
            }
        }

        /// <summary>
        /// Casts a stroke from the y=0 line down to the bottom edge at the same progress, then
        /// pulls its top down onto the slanted top edge. The returned tuple is (top, bottom).
        /// </summary>
        private static (PointF, PointF) GetVerticalStrokeAt(double progress)
        {
            PointF top = Lerp(s_tachoParallelTopLeftPoint, s_tachoShadowPathPoints[1], progress);
            PointF bottom = Lerp(s_tachoShadowPathPoints[3], s_tachoShadowPathPoints[2], progress);

            // Line–line intersection parameter along top→bottom with the edge from point 0 to
            // point 1. At progress 1 the top already equals point 1, so t is 0.
            float t = ((top.X - s_tachoShadowPathPoints[0].X) * (s_tachoShadowPathPoints[0].Y - s_tachoShadowPathPoints[1].Y) -
                                (top.Y - s_tachoShadowPathPoints[0].Y) * (s_tachoShadowPathPoints[0].X - s_tachoShadowPathPoints[1].X)) /
                                   ((top.X - bottom.X) * (s_tachoShadowPathPoints[0].Y - s_tachoShadowPathPoints[1].Y) -
                                (top.Y - bottom.Y) * (s_tachoShadowPathPoints[0].X - s_tachoShadowPathPoints[1].X));

            top = Lerp(top, bottom, t);
            
            return (top, bottom);
        }

        /// <summary>
        /// No clamping, so values above 1 extrapolate. CreateNeedleData relies on this to lengthen
        /// the needle.
        /// </summary>
        private static PointF Lerp(PointF start, PointF end, double progress)
        {
            return new PointF(start.X + (end.X - start.X) * (float)progress, start.Y + (end.Y - start.Y) * (float)progress);
        }

        /// <summary>
        /// Progress is clamped to 0..1 before each channel, including alpha, is blended and
        /// rounded. Over-range mixes therefore stop at the end colour.
        /// </summary>
        private static Color Lerp(Color start, Color end, double progress)
        {
            progress = Math.Clamp(progress, 0, 1);
            return Color.FromArgb((int)Math.Round(start.A + (end.A - start.A) * progress),
                (int)Math.Round(start.R + (end.R - start.R) * progress),
                (int)Math.Round(start.G + (end.G - start.G) * progress),
                (int)Math.Round(start.B + (end.B - start.B) * progress));
        }

        /// <summary>
        /// The curve is linear up to 3000 rpm, then a power of 1.1 over the rest. For a maximum of
        /// 9000: 1500 gives 0.106, 3000 gives 0.213, 6000 gives 0.213 + 0.5^1.1 × 0.787 ≈ 0.580,
        /// and 9000 gives 1.
        /// </summary>
        private static double CalculateProgress(double rpm, double maxRpm)
        {
            if (rpm <= s_exponentialStart)
            {
                return s_progressAtExponentialStart * (rpm / s_exponentialStart);
            }

            return s_progressAtExponentialStart + Math.Pow((rpm - s_exponentialStart) / (maxRpm - s_exponentialStart), s_exponentialPower) * (1 - s_progressAtExponentialStart);
        }

        /// <summary>
        /// Ticks from 0 to 3000 use grey with rising alpha. Higher ticks take the same colour as
        /// their label.
        /// </summary>
        private static Color GetTickAndDotColor(int rpm, int maxRpm)
        {
            switch (rpm)
            {
                case 0:
                    return s_tickColor0;
                case 1000:
                    return s_tickColor1000;
                case 2000:
                    return s_tickColor2000;
                case 3000:
                    return s_tickColor3000;
                default:
                    return GetFontColor(rpm, maxRpm);
            }
        }

        /// <summary>
        /// With a maximum of 9000: labels 0–4 are white, 5–7 are blue (within 4000 of the maximum)
        /// and 8–9 are red (within 1000). With 7000: labels 0–3 are white, 4–5 blue, 6–7 red.
        /// </summary>
        private static Color GetFontColor(int rpm, int maxRpm)
        {
            if (rpm <= 3000)
            {
                return s_tickColorWhite;
            }
            
            int rpmUntilMax = maxRpm - rpm;
            if (rpmUntilMax <= s_rpmBetweenTicks)
            {
                return s_tickColorRed;
            }

            if (rpmUntilMax <= s_rpmBetweenTicks * 4)
            {
                return s_tickColorBlue;
            }

            return s_tickColorWhite;
        }
    }
}
