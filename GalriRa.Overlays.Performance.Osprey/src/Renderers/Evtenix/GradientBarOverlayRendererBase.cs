/*
 * Draws a vertical level bar in a fixed design space of 20 by 36.86 units, scaled to fit the
 * canvas clip bounds. On the first render, a translucent background and a light-to-dark gradient
 * border are recorded into a picture, and that picture is reused on every later frame. Each frame
 * then draws the cached picture, a ladder of thin horizontal tick bars and, when the overlay's
 * Position is above zero, three layers at the position level. These are a fill in the subclass's
 * GradientColors from that level down to the bottom, a fading grey shadow and a white line. All
 * drawing sits between canvas Save and Restore.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Autofac.Features.OwnedInstances;

using Qualefen.Extensions;

using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;

#endregion

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix
{
    /// <summary>
    /// Renders gradient bar overlay renderer.
    /// </summary>
    /// <typeparam name="TOverlay">The type of Gradient position overlay.</typeparam>
    public abstract class GradientBarOverlayRendererBase<TOverlay> :
        OverlayRendererBase<TOverlay>,
        IDisposable
        where TOverlay : class, IGradientPositionOverlay
    {
        #region Private Members

        /// <summary>
        /// Called once per shape through CreateStyle, so every draw call gets its own freshly
        /// configured IStyle.
        /// </summary>
        private readonly Func<IStyle> m_styleFactory;
        /// <summary>
        /// Each call yields an owned builder that is disposed as soon as the border path is built.
        /// </summary>
        private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
        /// <summary>
        /// Owned by this renderer: it records the border picture in CreatePicture and is disposed
        /// in Dispose(bool).
        /// </summary>
        private readonly Owned<IPictureRecorder> m_pictureRecorder;
        /// <summary>
        /// Null until the first RenderOverlay, then kept for the renderer's lifetime; it is sized
        /// from the clip bounds of that first call only.
        /// </summary>
        private IPicture m_borderPathPicture;

        private const float s_width = 20f;

        /// <summary>
        /// The fit scale divides by this plus the border width, 36.86 + 0.5 = 37.36, and the width
        /// by 20 + 0.5 = 20.5.
        /// </summary>
        private const float s_height = 36.86f;
        private const float s_borderWidth = 0.5f;
        /// <summary>
        /// The border path is inset by this much so its 0.5-wide stroke, centred on the path,
        /// covers 0 to 0.5 on the top and left edges.
        /// </summary>
        private const float s_halfBorderWidth = 0.25f;

        private const float s_horizontalBarHeight = 0.3f;
        /// <summary>
        /// Used to centre each 0.3-high tick bar on its y value.
        /// </summary>
        private const float s_halfHorizontalBarHeight = 0.15f;

        private const float s_horizontalBarTopPosition = 2f;

        private const float s_horizontalBarBottomPosition = 35.36f;
        /// <summary>
        /// Ticks start at design y 2 and step by this amount.
        /// </summary>
        private const float s_horizontalBarSpacing = 1.5f;

        /// <summary>
        /// The border gradient runs from the light colour at the top to the dark colour at the
        /// bottom; tick bars use the dark colour at half alpha.
        /// </summary>
        private static readonly Color s_borderLight = Color.FromArgb(255, 56, 164, 203);
        private static readonly Color s_borderDark = Color.FromArgb(255, 26, 107, 156);
        private static readonly Color s_horizontalBar = Color.FromArgb(128, 26, 107, 156);
        private static readonly Color s_background = Color.FromArgb(77, 0, 0, 0);
        private static readonly Color s_shadowStart = Color.FromArgb(255, 90, 90, 90);
        private static readonly Color s_shadowEnd = Color.FromArgb(0, 90, 90, 90);

        /// <summary>
        /// The background fill covers the whole 20 by 36.86 design area.
        /// </summary>
        private static readonly RectangleF s_borderArea = new(0f, 0f, s_width, s_height);

        #endregion

        #region Abstract Member

        /// <summary>
        /// Colours for the position fill, painted with stops 0 and 1 from the position line down to
        /// the bottom of the bar.
        /// </summary>
        protected abstract Collection<Color> GradientColors { get; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GradientBarOverlayRendererBase{T}"/> class.
        /// </summary>
        /// <param name="styleFactory">Style factory.</param>
        /// <param name="pathBuilderFactory">Path builder factory.</param>
        /// <param name="pictureRecorder">Picture recorder.</param>
        protected GradientBarOverlayRendererBase(
            Func<IStyle> styleFactory,
            Func<Owned<IPathBuilder>> pathBuilderFactory,
            Owned<IPictureRecorder> pictureRecorder)
        {
            // Each dependency is required; a null argument throws here.
            m_styleFactory = ThrowHelper.ThrowIfNull(styleFactory, nameof(styleFactory));
            m_pathBuilderFactory = ThrowHelper.ThrowIfNull(pathBuilderFactory, nameof(pathBuilderFactory));
            m_pictureRecorder = ThrowHelper.ThrowIfNull(pictureRecorder, nameof(pictureRecorder));
        }

        #endregion

        #region Disposable Members

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private bool m_isDisposed;
        /// <summary>
        /// Work happens only when disposing and only on the first call; later calls are no-ops. The
        /// cached border picture is not disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                m_pictureRecorder.Dispose();
            }
        }

        #endregion

        #region OverlayRendererBase<TOverlay> Member Overrides

        protected override void RenderOverlay(TOverlay overlay, ICanvas canvas)
        {
            var gradientPositionOverlay = (IGradientPositionOverlay)overlay;

            // The cast cannot reject a wrong type since TOverlay already implements the interface,
            // so this only guards against a null overlay.
            ThrowHelper.ThrowIfNull(gradientPositionOverlay, "GradientPositionOverlay");
            ThrowHelper.ThrowIfNull(canvas, nameof(canvas));

            var bounds = (RectangleF)canvas.GetDeviceClipBounds();
            // Fits the bar inside the clip. For example, a 100 by 200 clip gives min(200 / 37.36 ≈
            // 5.35, 100 / 20.5 ≈ 4.88) = 4.88, so the bar fills the width and leaves space below.
            var scale = Math.Min(bounds.Height / (s_height + s_borderWidth), bounds.Width / (s_width + s_borderWidth));

            // Initialise picture - limit to bounds of clip
            m_borderPathPicture ??= CreatePicture(bounds with { X = 0, Y = 0 });

            // Paired with Restore at the end so the bounds normalisation does not leak into
            // whatever draws next on this canvas.
            canvas.Save();

            // Receives the clip origin and fit scale; the drawing that follows uses design units.
            canvas.NormalizeBounds(bounds.Location, scale);

            canvas.DrawPicture(m_borderPathPicture);

            // Don't draw over the bottom
            for (var horizontalY = s_horizontalBarTopPosition / scale;
                 horizontalY < 35.46f / scale;
                 horizontalY += s_horizontalBarSpacing / scale)
            {
                // Start, limit and step are all divided by scale, and DrawHorizontalBar multiplies
                // back, so bars fall at design y 2, 3.5, … 35. That gives 23 bars, stopping before
                // the 35.46 limit.
                DrawHorizontalBar(canvas, scale, horizontalY);
            }

            // A position of zero or below draws no fill, shadow or line at all.
            if (gradientPositionOverlay.Position > 0)
            {
                DrawPosition(gradientPositionOverlay.Position, canvas);
            }

            canvas.Restore();
        }

        /// <summary>
        /// Convert position into a fraction, from 0 to 1.
        /// </summary>
        /// <param name="overlayPosition">Overlay position.</param>
        protected virtual float GetPositionFraction(double overlayPosition) => (float)(Math.Clamp(overlayPosition, 0, 100) / 100d);

        #endregion

        #region Private Methods

        /// <summary>
        /// Records the background and the gradient border once. The caller passes the clip size
        /// with a zero origin, so the recording area matches the on-screen area.
        /// </summary>
        private IPicture CreatePicture(RectangleF bounds)
        {
            // We can do this once and cache it as it will never be bigger than the bounds it occupies on the display
            using var recordingCanvas = m_pictureRecorder.Value.BeginRecording(bounds);

            IPath outsideBorderPath;
            // The built path is kept after the owned builder is disposed at the end of this block.
            using (var pathBuilder = m_pathBuilderFactory())
            {
                // A closed rectangle inset by half the border width on the left and top and
                // extended by the same amount on the right and bottom.
                outsideBorderPath = pathBuilder.Value
                    .MoveTo(new PointF(s_halfBorderWidth, s_halfBorderWidth))
                    .LineTo(new PointF(s_width + s_halfBorderWidth, s_halfBorderWidth))
                    .LineTo(new PointF(s_width + s_halfBorderWidth, s_height + s_halfBorderWidth))
                    .LineTo(new PointF(s_halfBorderWidth, s_height + s_halfBorderWidth))
                    .LineTo(new PointF(s_halfBorderWidth, s_halfBorderWidth))
                    .Close()
                    .Build();
            }

            recordingCanvas.DrawRectangle(s_borderArea, CreateStyle(FillStyle.Fill, s_background, 0f));

            // Strokes the border 0.5 wide, with the gradient running vertically from y 0 to the
            // full design height.
            recordingCanvas.DrawLinearGradient(
                outsideBorderPath,
                new PointF(0, 0),
                new PointF(0, s_height),
                new List<Color>
                {
                    s_borderLight,
                    s_borderDark
                },
                new List<float> { 0f, 1f },
                TileMode.Clamp,
                CreateStyle(FillStyle.Stroke, Color.Pink, s_borderWidth));

            // The using declaration disposes the recording canvas only after this returns the
            // finished picture.
            return m_pictureRecorder.Value.EndRecording();
        }

        /// <summary>
        /// yPos arrives divided by scale and is multiplied back here. The bar spans x 0.5 to 20 and
        /// is centred on y; for example, y 2 gives a rectangle from 1.85 to 2.15.
        /// </summary>
        private void DrawHorizontalBar(ICanvas canvas, float scale, float yPos)
        {
            var scaledYPos = yPos * scale;
            var rectF = new RectangleF(s_borderWidth, scaledYPos - s_halfHorizontalBarHeight,
                                     s_width - s_borderWidth, s_horizontalBarHeight);

            canvas.DrawRectangle(rectF, CreateStyle(FillStyle.Fill, s_horizontalBar, 0f));
        }

        /// <summary>
        /// Draws three layers at the position level in order: the coloured fill, the shadow over
        /// it, then the white line on top.
        /// </summary>
        private void DrawPosition(double position, ICanvas canvas)
        {
            const float s_lightLineHeight = 3f;
            // The white line is the difference between the two constants: 4 − 3 = 1 unit tall.
            const float s_fullLineHeight = s_lightLineHeight + 1f;

            // gradient below the position point
            var clipRectHeight = s_height;
            // Converts the position to a y value measured from the top. A fraction of 0 gives
            // 36.86 (the bottom) and 1 gives 0 (the top); position 50 gives 0.5 and so 36.86 −
            // 18.43 = 18.43.
            var positionY = s_height - (GetPositionFraction(position) * clipRectHeight);
            var clipRectF =
                new RectangleF(0, positionY, s_width + s_borderWidth, s_height - positionY);

            // Fills from the position line to the bottom across the full 20.5 width, including the
            // right border.
            canvas.DrawLinearGradient(clipRectF,
                new PointF(0, positionY),
                new PointF(0, s_height),
                GradientColors,
                new List<float> { 0f, 1f },
                TileMode.Clamp);

            // A 3px shadow gradient starting at the position line
            const float s_lightLineX = s_borderWidth;

            // A 3-unit band just below the line, inset to x 0.5–20, fading from opaque grey to
            // transparent.
            var outerLineRectF = new RectangleF(s_lightLineX, positionY, s_width - s_borderWidth, s_lightLineHeight);
            canvas.DrawLinearGradient(outerLineRectF,
                new PointF(0, positionY),
                new PointF(0, positionY + s_lightLineHeight),
                new List<Color> { s_shadowStart, s_shadowEnd },
                new List<float>
                {
                    0f, 1f
                },
                TileMode.Clamp);

            // Line
            const float s_lightLineXOffset = 0;
            // Spans the full 20.5 width from x 0 and is drawn last, so it sits over the fill, the
            // shadow and the border.
            var lineRectF = new RectangleF(s_lightLineXOffset, positionY, s_width + s_borderWidth, s_fullLineHeight - s_lightLineHeight);
            canvas.DrawRectangle(lineRectF, CreateStyle(FillStyle.Fill, Color.White, 0f));
        }

        /// <summary>
        /// Returns a new style for each call, so settings never carry over between shapes.
        /// </summary>
        private IStyle CreateStyle(FillStyle fillStyle, Color color, float strokeWidth, bool antiAlias = true)
        {
            var style = m_styleFactory();

            style.FillStyle = fillStyle;
            style.Color = color;
            style.StrokeWidth = strokeWidth;
            style.AntiAlias = antiAlias;

            return style;
        }

        #endregion
    }
}
