/*
 * Draws the fixed background of a friction bubble into a recorded picture covering a 54.97-unit
 * square. The background is a gradient disc, four corner arcs, two crosshairs, edge dashes, a
 * centre dot with an outline, and three rings. The indicator dot radius, history dot colour and
 * opacity, and indicator style are only handed to the base class. CreateFixedElementsPicture opens
 * a recording on the shared picture recorder and runs the draw helpers in a fixed order, so later
 * shapes paint over earlier ones. It then returns the recorded picture. Every style except the
 * indicator style comes fresh from the style factory, and every arc path comes from its own
 * disposable path builder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Autofac;
using Autofac.Features.AttributeFilters;
using Autofac.Features.OwnedInstances;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Drawing;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.FrictionBubble
{
    /// <summary>
    /// Disposable because it disposes the picture recorder it was given.
    /// </summary>
    public class FrictionBubbleOverlayRenderer : FrictionBubbleOverlayRendererBase, IDisposable
    {
        /// <summary>
        /// Four-argument Color.FromArgb puts alpha first, so this arc colour is at alpha 135 of
        /// 255. The three-argument colours below are fully opaque.
        /// </summary>
        static readonly Color s_arcColor = Color.FromArgb(135, 201, 226, 245);
        static readonly Color s_centreDotColor = Color.FromArgb(153, 143, 162, 174);
        static readonly Color s_centreOutlineColor = Color.FromArgb(26, 143, 162, 174);
        static readonly Color s_orangeRectangleColor = Color.FromArgb(224, 106, 5);
        static readonly Color s_bigCrosshairColor = Color.FromArgb(77, 255, 255, 255);
        /// <summary>
        /// Three gradient stops. The middle one has alpha 0, so the disc fades to transparent at
        /// its vertical middle and returns towards the bottom.
        /// </summary>
        static readonly Color s_backgroundGradient1 = Color.FromArgb(97, 76, 96, 124);
        static readonly Color s_backgroundGradient2 = Color.FromArgb(0, 42, 65, 97);
        static readonly Color s_backgroundGradient3 = Color.FromArgb(56, 76, 96, 124);
        static readonly Color s_indicatorDotColor = Color.FromArgb(224, 106, 5);
        static readonly Color s_innerRingColor = Color.FromArgb(51, 227, 173, 121);
        /// <summary>
        /// Built directly rather than through the style factory, and shared by every instance as
        /// the single indicator style passed to the base class.
        /// </summary>
        static readonly IStyle s_indicatorDotStyle = new Style
        {
            FillStyle = FillStyle.Fill,
            Color = s_indicatorDotColor,
            AntiAlias = true
        };
        /// <summary>
        /// Colours and positions are paired by index. Both lists must keep the same length, with
        /// positions rising from 0 to 1.
        /// </summary>
        static readonly IReadOnlyList<Color> s_gradientColorList = new List<Color> { s_backgroundGradient1, s_backgroundGradient2, s_backgroundGradient3 };
        static readonly IReadOnlyList<float> s_gradientFloatList = new List<float> { 0f, 0.5f, 1f };
        /// <summary>
        /// Ring radii in design units, all inside the available radius of 27.485.
        /// </summary>
        static readonly float[] s_innerRingRadii = new float[] { 12.71f, 17.67f, 22.59f };
        
        /// <summary>
        /// Each call yields a style that CreateStyle then fills in completely.
        /// </summary>
        readonly Func<IStyle> m_styleFactory;
        /// <summary>
        /// Owned wrapper: disposing it releases the builder along with the lifetime scope Autofac
        /// created for it.
        /// </summary>
        readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
        /// <summary>
        /// Reused for every fixed-elements recording and disposed only by Dispose.
        /// </summary>
        readonly IPictureRecorder m_pictureRecorder;

        // Simple-shape values
        const float s_width = 54.97f;
        /// <summary>
        /// Half of s_width (54.97 / 2). Used as both centre coordinates for the circles and the
        /// crosshair alignment.
        /// </summary>
        const float s_availableRadius = 27.485f;
        /// <summary>
        /// 27.485 − 27.3 leaves a 0.185 margin. The arc paths use that same margin, with extremes
        /// at 0.185 and 54.785 (54.97 − 0.185).
        /// </summary>
        const float s_backgroundCircleRadius = 27.300003f;
        const float s_centreDotRadius = 0.50f;
        const float s_indicatorDotRadius = 2.455f;
        const float s_centreOutlineRadius = 2.455f;
        const float s_smallCrosshairShort = 0.5f;
        const float s_smallCrosshairLong = 5.48f;
        /// <summary>
        /// Top bar spans y 19.74 to 25.22 and the bottom bar starts at 29.75. That leaves a gap of
        /// 2.265 on each side of the centre at 27.485; left and right mirror this.
        /// </summary>
        const float s_topSmallCrosshairY = 19.74f;
        const float s_bottomSmallCrosshairY = 29.75f;
        const float s_leftSmallCrosshairX = 19.74f;
        const float s_rightSmallCrosshairX = 29.75f;
        const float s_bigCrosshairShort = 0.5f;
        const float s_bigCrosshairLong = 24.79f;
        /// <summary>
        /// Top big bar spans y 0.18 to 24.97 and the bottom one starts at 30.00, leaving the middle
        /// clear for the small crosshair.
        /// </summary>
        const float s_topBigCrosshairY = 0.18f;
        const float s_bottomBigCrosshairY = 30.00f;
        const float s_leftBigCrosshairX = 0.19f;
        const float s_rightBigCrosshairX = 30.00f;
        const float s_outsideDashShort = 0.5f;
        const float s_outsideDashLong = 3.09f;

        // Complex paths
        const float s_topLeftArc_moveToX = 24.7979f;
        const float s_topLeftArc_moveToY = 0.185f;
        const float s_topLeftArc_lineTo1X = 24.8138f;
        const float s_topLeftArc_lineTo1Y = 0.333737f;
        const float s_topLeftArc_cubicTo1x1 = 12.0724f;
        const float s_topLeftArc_cubicTo1y1 = 1.70172f;
        const float s_topLeftArc_cubicTo1x2 = 1.92865f;
        const float s_topLeftArc_cubicTo1y2 = 11.6635f;
        const float s_topLeftArc_cubicTo1y = 0.378065f;
        const float s_topLeftArc_cubicTo1x = 24.2659f;
        const float s_topLeftArc_lineTo2x = 0.333714f;
        const float s_topLeftArc_lineTo2y = 24.6486f;
        const float s_topLeftArc_lineTo3x = 0.185f;
        const float s_topLeftArc_lineTo3y = 24.6324f;
        const float s_topLeftArc_cubicTo2x1 = 1.56891f;
        const float s_topLeftArc_cubicTo2y1 = 11.908f;
        const float s_topLeftArc_cubicTo2x2 = 11.6533f;
        const float s_topLeftArc_cubicTo2y2 = 1.77866f;
        const float s_topLeftArc_cubicTo2y = 24.4105f;
        const float s_topLeftArc_cubicTo2x = 0.229317f;

        const float s_bottomLeftArc_moveToX = 0.333714f;
        const float s_bottomLeftArc_moveToY = 30.3214f;
        const float s_bottomLeftArc_cubicTo1x1 = 1.71008f;
        const float s_bottomLeftArc_cubicTo1y1 = 42.9765f;
        const float s_bottomLeftArc_cubicTo1x2 = 11.7401f;
        const float s_bottomLeftArc_cubicTo1y2 = 53.0512f;
        const float s_bottomLeftArc_cubicTo1y = 24.4285f;
        const float s_bottomLeftArc_cubicTo1x = 54.5922f;
        const float s_bottomLeftArc_lineTo1x = 24.8138f;
        const float s_bottomLeftArc_lineTo1y = 54.6363f;
        const float s_bottomLeftArc_lineTo2x = 24.7979f;
        const float s_bottomLeftArc_lineTo2y = 54.785f;
        const float s_bottomLeftArc_cubicTo2x1 = 11.9874f;
        const float s_bottomLeftArc_cubicTo2y1 = 53.4096f;
        const float s_bottomLeftArc_cubicTo2x2 = 1.78866f;
        const float s_bottomLeftArc_cubicTo2y2 = 43.3938f;
        const float s_bottomLeftArc_cubicTo2y = 0.229594f;
        const float s_bottomLeftArc_cubicTo2x = 30.7223f;

        const float s_bottomRightArc_moveToX = 54.6363f;
        const float s_bottomRightArc_moveToY = 30.3214f;
        const float s_bottomRightArc_lineTo1X = 54.785f;
        const float s_bottomRightArc_lineTo1Y = 30.3376f;
        const float s_bottomRightArc_cubicTo1x1 = 53.4011f;
        const float s_bottomRightArc_cubicTo1y1 = 43.062f;
        const float s_bottomRightArc_cubicTo1x2 = 43.3167f;
        const float s_bottomRightArc_cubicTo1y2 = 53.1913f;
        const float s_bottomRightArc_cubicTo1y = 30.5595f;
        const float s_bottomRightArc_cubicTo1x = 54.7407f;
        const float s_bottomRightArc_lineTo2x = 30.1721f;
        const float s_bottomRightArc_lineTo2y = 54.785f;
        const float s_bottomRightArc_lineTo3x = 30.1562f;
        const float s_bottomRightArc_lineTo3y = 54.6363f;
        const float s_bottomRightArc_cubicTo2x1 = 42.8976f;
        const float s_bottomRightArc_cubicTo2y1 = 53.2683f;
        const float s_bottomRightArc_cubicTo2x2 = 53.0414f;
        const float s_bottomRightArc_cubicTo2y2 = 43.3065f;
        const float s_bottomRightArc_cubicTo2y = 54.5919f;
        const float s_bottomRightArc_cubicTo2x = 30.7041f;

        const float s_topRightArc_moveToX = 30.1721f;
        const float s_topRightArc_moveToY = 0.185f;
        const float s_topRightArc_cubicTo1x1 = 42.9826f;
        const float s_topRightArc_cubicTo1y1 = 1.5604f;
        const float s_topRightArc_cubicTo1x2 = 53.1813f;
        const float s_topRightArc_cubicTo1y2 = 11.5762f;
        const float s_topRightArc_cubicTo1y = 54.7404f;
        const float s_topRightArc_cubicTo1x = 24.2477f;
        const float s_topRightArc_lineTo1x = 54.785f;
        const float s_topRightArc_lineTo1y = 24.6324f;
        const float s_topRightArc_lineTo2x = 54.6363f;
        const float s_topRightArc_lineTo2y = 24.6486f;
        const float s_topRightArc_cubicTo2x1 = 53.2599f;
        const float s_topRightArc_cubicTo2y1 = 11.9935f;
        const float s_topRightArc_cubicTo2x2 = 43.2299f;
        const float s_topRightArc_cubicTo2y2 = 1.91881f;
        const float s_topRightArc_cubicTo2y = 30.5415f;
        const float s_topRightArc_cubicTo2x = 0.377815f;
        const float s_topRightArc_lineTo3x = 30.1562f;
        const float s_topRightArc_lineTo3y = 0.333737f;

		// History dot
		const int s_maxHistoryDotOpacity = 32;
        /// <summary>
        /// Set on the first disposing call so later Dispose calls do nothing.
        /// </summary>
        bool m_isDisposed;

        /// <summary>
        /// The history dot reuses the indicator dot colour, and the base class receives a
        /// one-element array of the shared indicator style.
        /// </summary>
        public FrictionBubbleOverlayRenderer(
            Func<IStyle> styleFactory,
            Func<Owned<IPathBuilder>> pathBuilderFactory,
            IPictureRecorder pictureRecorder)
            : base(
                indicatorDotRadius: s_indicatorDotRadius,
				width: s_width,
				availableRadius: s_availableRadius, 
				historyDotColor: s_indicatorDotColor,
				maxHistoryDotOpacity: s_maxHistoryDotOpacity,
				indicatorDotStyles: new[] { s_indicatorDotStyle })
        {
			// Dependencies are checked here so a missing one fails at construction rather than at
			// the first recording.
			m_styleFactory = styleFactory.ThrowIfNull(nameof(styleFactory));
            m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));
            m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));
        }

        #region IDisposable Methods

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer path (disposing false) does nothing, because the only resource
            // released is the managed picture recorder.
            if (disposing && !m_isDisposed)
            {
                // The flag is set before the recorder is disposed, so a second call skips it even
                // if that Dispose threw.
                m_isDisposed = true;
                m_pictureRecorder.Dispose();
            }
        }

        #endregion

        #region FrictionBubbleOverlayRendererBase Methods

        /// <summary>
        /// Helpers draw in design units, and the recording bounds match that square, so no scaling
        /// happens here.
        /// </summary>
        protected override IPicture CreateFixedElementsPicture()
        {
            // The return runs inside the using: EndRecording produces the picture before the
            // recording canvas is disposed.
            using (var canvas = m_pictureRecorder.BeginRecording(new RectangleF(0f, 0f, s_width, s_width)))
            {
                // The order sets the layering. The disc is drawn first, the big crosshair over the
                // arcs, and the translucent outline over the centre dot. The inner rings are drawn
                // last, on top of everything else.
                DrawBackgroundCircle(canvas);
                DrawOutsideArcs(canvas);
                DrawBigCrosshair(canvas);
                DrawOutsideDashes(canvas);
                DrawCentreDot(canvas);
                DrawCentreDotOutline(canvas);
                DrawSmallCrosshair(canvas);
                DrawInnerRings(canvas);
                return m_pictureRecorder.EndRecording();
            }
        }

        #endregion

        #region Helpers

        static void DrawBackgroundCircle(ICanvas canvas)
        {
            // The gradient runs vertically from y 0 to 54.6, so stops land at 0, 27.3 and 54.6.
            // TileMode.Clamp holds the end colours outside that span.
            canvas.DrawCircleWithLinearGradient(
                new CartesianPoint(s_availableRadius, s_availableRadius),
                s_backgroundCircleRadius,
                new PointF(0f, 0f),
                new PointF(0f, s_backgroundCircleRadius * 2f),
                s_gradientColorList,
                s_gradientFloatList,
                TileMode.Clamp);
        }

        void DrawOutsideDashes(ICanvas canvas)
        {
            // Each dash is centred on an axis: 27.485 − 3.09 / 2 = 25.94, width 3.09, flush with
            // the square's edge. The bottom dash starts at 54.97 − 0.5 = 54.47.
            var outsideDashTop = new RectangleF(s_availableRadius - s_outsideDashLong * 0.5f, 0f, s_outsideDashLong, s_outsideDashShort);
            var outsideDashBottom = new RectangleF(s_availableRadius - s_outsideDashLong * 0.5f, s_width - s_outsideDashShort, s_outsideDashLong, s_outsideDashShort);
            var outsideDashLeft = new RectangleF(0f, s_availableRadius - s_outsideDashLong * 0.5f, s_outsideDashShort, s_outsideDashLong);
            var outsideDashRight = new RectangleF(s_width - s_outsideDashShort, s_availableRadius - s_outsideDashLong * 0.5f, s_outsideDashShort, s_outsideDashLong);
            var outsideDashStyle = CreateStyle(FillStyle.Fill, s_orangeRectangleColor, 0f);
            canvas.DrawRectangle(outsideDashTop, outsideDashStyle);
            canvas.DrawRectangle(outsideDashBottom, outsideDashStyle);
            canvas.DrawRectangle(outsideDashLeft, outsideDashStyle);
            canvas.DrawRectangle(outsideDashRight, outsideDashStyle);
        }

        void DrawOutsideArcs(ICanvas canvas)
        {
			// One fill style is shared by all four arcs.
			var style = CreateStyle(FillStyle.Fill, s_arcColor, 0f);

            // Top-Left
			using (var pathBuilder = m_pathBuilderFactory())
			{
				var path = pathBuilder.Value
					.MoveTo(s_topLeftArc_moveToX, s_topLeftArc_moveToY)
					.LineTo(s_topLeftArc_lineTo1X, s_topLeftArc_lineTo1Y)
					.CubicTo(
						s_topLeftArc_cubicTo1x1,
						s_topLeftArc_cubicTo1y1,
						s_topLeftArc_cubicTo1x2,
						s_topLeftArc_cubicTo1y2,
						s_topLeftArc_cubicTo1y,
						s_topLeftArc_cubicTo1x)
					.LineTo(s_topLeftArc_lineTo2x, s_topLeftArc_lineTo2y)
					.LineTo(s_topLeftArc_lineTo3x, s_topLeftArc_lineTo3y)
					.CubicTo(
						s_topLeftArc_cubicTo2x1,
						s_topLeftArc_cubicTo2y1,
						s_topLeftArc_cubicTo2x2,
						s_topLeftArc_cubicTo2y2,
						s_topLeftArc_cubicTo2y,
						s_topLeftArc_cubicTo2x)
					.Close()
					.Build();
				canvas.DrawPath(path, style);
			}

            // Bottom-Left
			using (var pathBuilder = m_pathBuilderFactory())
			{
				var path = pathBuilder.Value
					.MoveTo(s_bottomLeftArc_moveToX, s_bottomLeftArc_moveToY)
					.CubicTo(
						s_bottomLeftArc_cubicTo1x1,
						s_bottomLeftArc_cubicTo1y1,
						s_bottomLeftArc_cubicTo1x2,
						s_bottomLeftArc_cubicTo1y2,
						s_bottomLeftArc_cubicTo1y,
						s_bottomLeftArc_cubicTo1x)
					.LineTo(s_bottomLeftArc_lineTo1x, s_bottomLeftArc_lineTo1y)
					.LineTo(s_bottomLeftArc_lineTo2x, s_bottomLeftArc_lineTo2y)
					.CubicTo(
						s_bottomLeftArc_cubicTo2x1,
						s_bottomLeftArc_cubicTo2y1,
						s_bottomLeftArc_cubicTo2x2,
						s_bottomLeftArc_cubicTo2y2,
						s_bottomLeftArc_cubicTo2y,
						s_bottomLeftArc_cubicTo2x)
					.Close()
					.Build();
				canvas.DrawPath(path, style);
			}

			// Bottom-Right
			using (var pathBuilder = m_pathBuilderFactory())
			{
				var path = pathBuilder.Value
					.MoveTo(s_bottomRightArc_moveToX, s_bottomRightArc_moveToY)
					.LineTo(s_bottomRightArc_lineTo1X, s_bottomRightArc_lineTo1Y)
					.CubicTo(
						s_bottomRightArc_cubicTo1x1,
						s_bottomRightArc_cubicTo1y1,
						s_bottomRightArc_cubicTo1x2,
						s_bottomRightArc_cubicTo1y2,
						s_bottomRightArc_cubicTo1y,
						s_bottomRightArc_cubicTo1x)
					.LineTo(s_bottomRightArc_lineTo2x, s_bottomRightArc_lineTo2y)
					.LineTo(s_bottomRightArc_lineTo3x, s_bottomRightArc_lineTo3y)
					.CubicTo(
						s_bottomRightArc_cubicTo2x1,
						s_bottomRightArc_cubicTo2y1,
						s_bottomRightArc_cubicTo2x2,
						s_bottomRightArc_cubicTo2y2,
						s_bottomRightArc_cubicTo2y,
						s_bottomRightArc_cubicTo2x)
					.Close()
					.Build();
				canvas.DrawPath(path, style);
			}

			// Top-Right
			using (var pathBuilder = m_pathBuilderFactory())
			{
				var path = pathBuilder.Value
					.MoveTo(s_topRightArc_moveToX, s_topRightArc_moveToY)
					.CubicTo(
						s_topRightArc_cubicTo1x1,
						s_topRightArc_cubicTo1y1,
						s_topRightArc_cubicTo1x2,
						s_topRightArc_cubicTo1y2,
						s_topRightArc_cubicTo1y,
						s_topRightArc_cubicTo1x)
					.LineTo(s_topRightArc_lineTo1x, s_topRightArc_lineTo1y)
					.LineTo(s_topRightArc_lineTo2x, s_topRightArc_lineTo2y)
					.CubicTo(
						s_topRightArc_cubicTo2x1,
						s_topRightArc_cubicTo2y1,
						s_topRightArc_cubicTo2x2,
						s_topRightArc_cubicTo2y2,
						s_topRightArc_cubicTo2y,
						s_topRightArc_cubicTo2x)
					.LineTo(s_topRightArc_lineTo3x, s_topRightArc_lineTo3y)
					.Close()
					.Build();
				canvas.DrawPath(path, style);
			}
		}

        void DrawSmallCrosshair(ICanvas canvas)
        {
            // Bars are centred on the centre line by subtracting half their 0.5 thickness: 27.485
            // − 0.25 = 27.235.
            var smallCrosshairTop = new RectangleF(s_availableRadius - s_smallCrosshairShort * 0.5f, s_topSmallCrosshairY, s_smallCrosshairShort, s_smallCrosshairLong);
            var smallCrosshairBottom = new RectangleF(s_availableRadius - s_smallCrosshairShort * 0.5f, s_bottomSmallCrosshairY, s_smallCrosshairShort, s_smallCrosshairLong);
            var smallCrosshairLeft = new RectangleF(s_leftSmallCrosshairX, s_availableRadius - s_smallCrosshairShort * 0.5f, s_smallCrosshairLong, s_smallCrosshairShort);
            var smallCrosshairRight = new RectangleF(s_rightSmallCrosshairX, s_availableRadius - s_smallCrosshairShort * 0.5f, s_smallCrosshairLong, s_smallCrosshairShort);
            var smallCrosshairStyle = CreateStyle(FillStyle.Fill, s_orangeRectangleColor, 0f);
            canvas.DrawRectangle(smallCrosshairTop, smallCrosshairStyle);
            canvas.DrawRectangle(smallCrosshairBottom, smallCrosshairStyle);
            canvas.DrawRectangle(smallCrosshairLeft, smallCrosshairStyle);
            canvas.DrawRectangle(smallCrosshairRight, smallCrosshairStyle);
        }

        void DrawBigCrosshair(ICanvas canvas)
        {
            var bigCrosshairTop = new RectangleF(s_availableRadius - s_bigCrosshairShort * 0.5f, s_topBigCrosshairY, s_bigCrosshairShort, s_bigCrosshairLong);
            var bigCrosshairBottom = new RectangleF(s_availableRadius - s_bigCrosshairShort * 0.5f, s_bottomBigCrosshairY, s_bigCrosshairShort, s_bigCrosshairLong);
            var bigCrosshairLeft = new RectangleF(s_leftBigCrosshairX, s_availableRadius - s_bigCrosshairShort * 0.5f, s_bigCrosshairLong, s_bigCrosshairShort);
            var bigCrosshairRight = new RectangleF(s_rightBigCrosshairX, s_availableRadius - s_bigCrosshairShort * 0.5f, s_bigCrosshairLong, s_bigCrosshairShort);
            // Semi-transparent white at alpha 77. The arcs are drawn before this, so the crosshair
            // shows over them.
            var bigCrosshairStyle = CreateStyle(FillStyle.Fill, s_bigCrosshairColor, 0f);
            canvas.DrawRectangle(bigCrosshairTop, bigCrosshairStyle);
            canvas.DrawRectangle(bigCrosshairBottom, bigCrosshairStyle);
            canvas.DrawRectangle(bigCrosshairLeft, bigCrosshairStyle);
            canvas.DrawRectangle(bigCrosshairRight, bigCrosshairStyle);
        }

        void DrawCentreDot(ICanvas canvas)
        {
            // Tiny 0.5-radius dot at the exact centre.
            canvas.DrawCircle(
                new CartesianPoint(s_availableRadius, s_availableRadius),
                s_centreDotRadius,
                CreateStyle(FillStyle.Fill, s_centreDotColor, 0f));
        }

        void DrawCentreDotOutline(ICanvas canvas)
        {
            // Filled, not stroked, with alpha 26. Its radius matches the indicator dot, so it
            // marks the dot's resting footprint over the centre dot drawn just before.
            canvas.DrawCircle(
                new CartesianPoint(s_availableRadius, s_availableRadius),
                s_centreOutlineRadius,
                CreateStyle(FillStyle.Fill, s_centreOutlineColor, 0f));
        }

        void DrawInnerRings(ICanvas canvas)
        {
            var center = new CartesianPoint(s_availableRadius, s_availableRadius);
            // Stroked at width 0.3, so each ring is an outline rather than a disc. One style is
            // shared by all three rings.
            var style = CreateStyle(FillStyle.Stroke, s_innerRingColor, 0.3f);
            foreach (var radius in s_innerRingRadii)
            {
                canvas.DrawCircle(
                    center,
                    radius,
                    style);
            }
        }

        /// <summary>
        /// Sets all four properties on each new style so no factory defaults leak through.
        /// antiAlias defaults to true, and no caller here passes false.
        /// </summary>
        IStyle CreateStyle(FillStyle fillStyle, Color color, float strokeWidth, bool antiAlias = true)
        {
            var style = m_styleFactory.Invoke();
            style.FillStyle = fillStyle;
            style.Color = color;
            style.StrokeWidth = strokeWidth;
            style.AntiAlias = antiAlias;
            return style;
        }

        #endregion
    }
}
