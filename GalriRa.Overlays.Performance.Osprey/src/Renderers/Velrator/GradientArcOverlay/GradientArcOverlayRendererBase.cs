/*
 * Shows a 0 to 100 value as a gradient-filled wedge of an oval strip that sits at one side of the
 * overlay. On first render it lazily builds a circle-like oval path and records a picture of the
 * fixed background strip. Each render fits the strip to the clip, draws the cached picture, then
 * the value wedge clipped to the oval, and then an injected arc picture. When the arc is not on
 * the right, a negative horizontal scale mirrors the same geometry. Derived classes supply the
 * gradient colours and may change how a value maps to a fill fraction.
 */
using System;
using System.Collections.Generic;
using GalriRa.Drawing;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using Autofac.Features.OwnedInstances;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.GradientArcOverlay
{
    /// <summary>
    /// Renders overlays that display a value as a position on an arced gradient bar.
    /// </summary>
    /// <typeparam name="TOverlay">The type of overlay to render.</typeparam>
#pragma warning disable CA1006
    public abstract class GradientArcOverlayRendererBase<TOverlay> : OverlayRendererBase<TOverlay>, IDisposable
        where TOverlay : class, Common.Overlays.IGradientPositionOverlay
    {
        /// <inheritdoc />
        public void Dispose()
        {
            // Releases owned resources and skips finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        protected override void RenderOverlay(TOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            var clipBounds = canvas.GetDeviceClipBounds();

            canvas.Save();

            // The oval must exist before the fixed picture is recorded, because
            // MakeFixedElementsPicture clips to m_ovalPath.
            if (m_ovalPath == null)
                m_ovalPath = MakeOvalPath();

            if (m_fixedElements == null)
                m_fixedElements = MakeFixedElementsPicture();

            // Fits the strip into the clip, e.g. a 44.66 by 146.4 clip gives min(2, 2) = 2.
            var scale = Math.Min(clipBounds.Width / s_visibleWidth, clipBounds.Height / s_ovalDiameter);
            if (m_arcRight)
            {
                canvas.NormalizeBounds(clipBounds.Location, scale);

                canvas.Save();

                // Right-aligns the strip in local units: a clip width of 100 at scale 2 is 50
                // units, so the shift is 50 - 22.33 = 27.67.
                canvas.Translate(clipBounds.Width / scale - s_visibleWidth, 0);
                canvas.DrawPicture(m_fixedElements);
                DrawValuePath(canvas, overlay);

                // Undoes the strip translation so the arc picture is placed with its own
                // coordinates.
                canvas.Restore();

                // Puts the arc picture against the right edge and centres it vertically on y 36.6,
                // the oval centre.
                var arcPictureBounds = m_arcPicture.CullRect!.Value;
                canvas.DrawPicture(m_arcPicture,
                    new PointF(clipBounds.Width / scale - arcPictureBounds.Width, 36.6f - arcPictureBounds.Height / 2));
            }
            else
            {
                // A negative x scale mirrors everything drawn afterwards, so the arc appears on
                // the left.
                canvas.NormalizeBounds(clipBounds.Location, -scale, scale);

                // Shifts by the strip width to compensate for the mirroring. No nested save is
                // used here, so the arc picture below is drawn in this translated, mirrored space.
                canvas.Translate(-s_visibleWidth, 0);
                canvas.DrawPicture(m_fixedElements);
                DrawValuePath(canvas, overlay);

                var arcPictureBounds = m_arcPicture.CullRect!.Value;
                canvas.DrawPicture(m_arcPicture,
                    new PointF(s_visibleWidth -arcPictureBounds.Width, 36.6f - arcPictureBounds.Height / 2));

            }
            
            canvas.Restore();
        }

        /// <summary>
        /// Converts an overlay position to a fraction in the range `[0.0,1.0]`.
        /// </summary>
        /// <remarks>This allows derived classes to override how an overlay value converts to a drawable
        /// position.</remarks>
        protected virtual float GetPositionFraction(double overlayPosition) =>
            (float)(Math.Clamp(overlayPosition, 0.0, 100.0) / 100.0);

        #region Implementation

        bool m_isDisposed;
        /// <summary>
        /// Gradient stop positions used with GradientColors when filling the value wedge.
        /// </summary>
        private static readonly IReadOnlyList<float> s_valueArcColorPositions = new List<float> { 0.0f, 0.65f, 1.0f };
        private readonly Func<Owned<IPathBuilder>> m_pathBuilderFactory;
        /// <summary>
        /// Owned wrapper that is disposed in Dispose; m_arcPicture caches its Value for drawing.
        /// </summary>
        private readonly Owned<IPicture> m_ownedArcPicture;
        private readonly IPicture m_arcPicture;
        private readonly IPictureRecorder m_pictureRecorder;
        private readonly bool m_arcRight;
        private readonly IStyle m_valueArcLineStyle;
        protected abstract IReadOnlyList<System.Drawing.Color> GradientColors { get; }

        /// <summary>
        /// Null until the first render builds it, then reused for every later render.
        /// </summary>
        IPicture? m_fixedElements;
        IPath? m_ovalPath;
        const float s_ovalDiameter = 73.2f;
        const float s_fullWidth = 73.7f;
        const float s_ovalLinearGradientStartFraction = 0.7018043f;
        /// <summary>
        /// Equals s_fullWidth minus the 51.37207 offset (73.7 - 51.37207 ≈ 22.327927), so only oval
        /// x from 51.37 onward is visible.
        /// </summary>
        const float s_visibleWidth = 22.327927f;
        /// <summary>
        /// Largest sweep in degrees of the value wedge, reached at fraction 1.
        /// </summary>
        const float s_valueArcClipMaxDegrees = 99;
        /// <summary>
        /// Longer than the oval radius of 36.6, so wedge edge points land outside the oval and the
        /// oval clip trims them.
        /// </summary>
        const float s_valueArcClipRadius = 39;


        /// <summary>
        /// Takes ownership of the arc picture and the recorder; both are disposed with this
        /// renderer.
        /// </summary>
        protected GradientArcOverlayRendererBase(Owned<IPicture> ownedArcPicture,
            Func<Owned<IPathBuilder>> pathBuilderFactory,
            IPictureRecorder pictureRecorder,
            bool arcRight)
        {
            m_ownedArcPicture = ownedArcPicture.ThrowIfNull(nameof(ownedArcPicture));
            m_pathBuilderFactory = pathBuilderFactory.ThrowIfNull(nameof(pathBuilderFactory));
            m_pictureRecorder = pictureRecorder.ThrowIfNull(nameof(pictureRecorder));

            m_arcPicture = m_ownedArcPicture.Value;
            m_arcRight = arcRight;

            m_valueArcLineStyle = new Style
            {
                FillStyle = FillStyle.Stroke,
                Color = System.Drawing.Color.HotPink,
                StrokeWidth = 18,
                AntiAlias = true
            };
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                m_ownedArcPicture.Dispose();
                m_pictureRecorder.Dispose();
                m_fixedElements?.Dispose();
            }
        }

        /// <summary>
        /// Records the static background strip. It needs m_ovalPath to be set first.
        /// </summary>
        IPicture MakeFixedElementsPicture()
        {
            using var fixedElementsRecorder = m_pictureRecorder.BeginRecording(
                new RectangleF(0, 0, s_visibleWidth, s_ovalDiameter));
            // Moves oval x 51.37 to picture x 0, so the recording bounds of width s_visibleWidth
            // cover the right-hand strip of the oval.
            fixedElementsRecorder.Translate(-51.37207f, 0);
            var fillStyle = new Style
            {
                FillStyle = FillStyle.Stroke,
                Color = System.Drawing.Color.HotPink,
                StrokeWidth = 20,
                StrokeDash = new[] { 0.56159997f, 0.56159997f },
                AntiAlias = true
            };

            // Colour stops rise in alpha from 0 through 15 to 102 across the strip, from left to
            // right.
            IReadOnlyList<System.Drawing.Color> colors = new List<System.Drawing.Color>
            {
                System.Drawing.Color.FromArgb(0, 0x97, 0x97, 0x97),
                System.Drawing.Color.FromArgb(15, 0x8C,  0x8F,  0x92),
                System.Drawing.Color.FromArgb(102, 0x4C, 0x60, 0x7C)
            };
            IReadOnlyList<float> positions = new List<float>() { 0.0f, 0.44f, 1.0f };
            var start = new PointF(51.37207f, 36.6f);
            var end = new PointF(s_ovalDiameter, 36.6f);

            fixedElementsRecorder.Save();
            fixedElementsRecorder.ClipPath(m_ovalPath!, ClipOperation.Intersect, true);
            // A dashed stroke 20 wide, kept inside the oval by the clip, carries a horizontal
            // gradient from x 51.37 to the oval's right edge at centre height.
            fixedElementsRecorder.DrawLinearGradient(m_ovalPath!, start, end,
                colors, positions, TileMode.Clamp, fillStyle);
            fixedElementsRecorder.Restore();
            return m_pictureRecorder.EndRecording();
        }

        /// <summary>
        /// Builds a 73.2-unit circle from four cubic Béziers, starting at the right point and
        /// passing through the top, left and bottom. The handle offset 36.6 - 16.3864 = 20.2136 is
        /// about 0.5523 of the radius, the usual quarter-circle approximation.
        /// </summary>
        private IPath MakeOvalPath()
        {
            using var builderOwner = m_pathBuilderFactory.Invoke();
            var builder = builderOwner.Value;
            builder.MoveTo(s_ovalDiameter, 36.6f);
            builder.CubicTo(new PointF(s_ovalDiameter, 16.3864f), new PointF(56.8136f, 0), new PointF(36.6f, 0));
            builder.CubicTo(new PointF(16.3864f, 0), new PointF(0, 16.3864f), new PointF(0, 36.6f));
            builder.CubicTo(new PointF(0, 56.8136f), new PointF(16.3864f, s_ovalDiameter), new PointF(36.6f, s_ovalDiameter));
            builder.CubicTo(new PointF(56.8136f, s_ovalDiameter), new PointF(s_ovalDiameter, 56.8136f), new PointF(s_ovalDiameter, 36.6f));
            builder.Close();
            return builder.Build();
        }

        /// <summary>
        /// Builds a wedge around centre (33.6, 36.6) and fills it with the gradient, clipped to the
        /// oval. Angles are measured clockwise from straight up, since x = cx + r·sin and y = cy -
        /// r·cos with y pointing down.
        /// </summary>
        void DrawValuePath(ICanvas canvas, TOverlay overlay)
        {
            const float startAngle = 139.5f;
            const float centerX = 33.6f;
            const float centerY = 36.6f;
            var baseCenter = new PointF(centerX, centerY);
            // At 139.5 degrees this gives about (58.93, 66.26), the lower start of the arc.
            var basePointInner = new PointF(centerX + (float)(s_valueArcClipRadius * Math.Sin(ToRadians(startAngle))),
                centerY - (float)(s_valueArcClipRadius * Math.Cos(ToRadians(startAngle))));

            // Far right of the oval, so the polygon covers everything beyond the arc between its
            // two edges.
            var pointOuter = new PointF(109.799995f, centerY);

            var gradientFillFraction = GetPositionFraction(overlay.Position);
            // The angle decreases as the value grows, so the fill climbs upward. A fraction of 0.5
            // gives 139.5 - 49.5 = 90 degrees and pointEnd (72.6, 36.6); a fraction of 1 gives
            // 40.5 degrees and about (58.93, 6.94).
            var endBaseAngle = startAngle - gradientFillFraction * s_valueArcClipMaxDegrees;
            var pointEnd = new PointF(centerX + (float)(s_valueArcClipRadius * Math.Sin(ToRadians(endBaseAngle))),
                centerY - (float)(s_valueArcClipRadius * Math.Cos(ToRadians(endBaseAngle))));

            canvas.Save();
            // Uses the same offset as the fixed picture, so both work in shared oval coordinates.
            canvas.Translate(-51.37207f, 0);
            canvas.ClipPath(m_ovalPath!, ClipOperation.Intersect, true);
            // The path builder is disposed after Build; only the built path is passed to ClipPath.
            using (var baseClipPath = m_pathBuilderFactory())
            {
                baseClipPath.Value.MoveTo(baseCenter);
                baseClipPath.Value.LineTo(basePointInner);
                baseClipPath.Value.LineTo(pointOuter);
                baseClipPath.Value.LineTo(pointEnd);
                baseClipPath.Value.Close();
                canvas.ClipPath(baseClipPath.Value.Build(), ClipOperation.Intersect, true);
            }
            // The gradient runs from the start point to the current end point, so the full colour
            // range spans only the filled part.
            canvas.DrawLinearGradient(m_ovalPath!, basePointInner,
                pointEnd,
                GradientColors, s_valueArcColorPositions,
                TileMode.Clamp, m_valueArcLineStyle);
            canvas.Restore();
        }
        
        /// <summary>
        /// Multiplier is π/180.
        /// </summary>
        static double ToRadians(double degrees) => 0.017453292519943295769 * degrees;

        #endregion
    }
}
