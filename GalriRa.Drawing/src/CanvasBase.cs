using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing.Extensions;
using Qualefen;
using Qualefen.Extensions;
using System.Drawing;
using System.Linq;
using SkiaSharp;

namespace GalriRa.Drawing
{
    /// <summary>
    /// Implementation of the <see cref="ICanvasBase"/> interface relying on the Skia graphics framework.
    /// Only SkiaSharp is officially supported.
    /// </summary>
    public abstract class CanvasBase : ICanvasBase
    {
        #region Fields

        private readonly bool m_isCanvasOwned;
        private readonly IFontRegistrar m_fontRegistrar;
        private bool m_isDisposed;

        #endregion

        #region Construction

        /// <summary>
        /// Initialises a new instance of the <see cref="CanvasBase"/> class.
        /// </summary>
        /// <param name="canvas">Native <see cref="SKCanvas"/> object for drawing.</param>
        /// <param name="isCanvasOwned">Whether ownership should be taken over of the specified object.</param>
        /// <param name="fontRegistrar">Font registrar; may not be null.</param>
        protected CanvasBase(SKCanvas canvas, bool isCanvasOwned, IFontRegistrar fontRegistrar)
        {
            // Both the canvas and the registrar are required and checked once here, so members use
            // them without further null checks.
            Canvas = canvas.ThrowIfNull(nameof(canvas));
            m_isCanvasOwned = isCanvasOwned;

            m_fontRegistrar = fontRegistrar.ThrowIfNull(nameof(fontRegistrar));
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Releases the resources allocated by this object.
        /// Must only be called once per object.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources allocated by this object if it is allowed.
        /// Must only be called once per object.
        /// </summary>
        /// <param name="disposing">Indicates whether the method is being called from user code (<see
        /// langword="true"/>, or the finaliser (<see langword="false"/>).</param>
        protected virtual void Dispose(bool disposing)
        {
            // Once disposed, later calls do nothing; the finaliser path releases nothing here.
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;

                // A canvas handed in without ownership is left for its owner to dispose.
                if (m_isCanvasOwned)
                {
                    // The canvas is only disposed here when ownership of it has been taken over
                    Canvas.Dispose();
                }
            }
        }

        #endregion

        #region Implementation of ICanvasBase

        /// <summary>
        /// Derived classes reach the native canvas through this property; its lifetime is tied to
        /// this object only when it is owned.
        /// </summary>
        protected SKCanvas Canvas { get; }

        /// <summary>
        /// Gets the save count.
        /// </summary>
        public int SaveCount => Canvas.SaveCount;
        
        /// <summary>
        /// Clears the <see cref="ICanvasBase"/> to the specified colour.
        /// </summary>
        /// <param name="color">The colour.</param>
        public void Clear(Color color)
        {
            Canvas.Clear(color.ToSKColor());
        }

        /// <summary>
        /// Clears the <see cref="ICanvasBase"/> to transparent.
        /// </summary>
        public void Clear()
        {
            Canvas.Clear();
        }

        /// <summary>
        /// Draws the specified path segments using the specified style.
        /// </summary>
        /// <param name="data">The path data.</param>
        /// <param name="style">The style.</param>
        /// <param name="gradientRamp">The gradient to use for generating colours</param>
        /// <param name="minDataValue">Should be smaller than any value in <paramref name="data"/> but smaller than <paramref name="maxDataValue"/>.</param>
        /// <param name="maxDataValue">Should be larger than any value in <paramref name="data"/> but larger than <paramref name="minDataValue"/>.</param>
        public void DrawColoredPathSegments(
            IReadOnlyList<(CartesianPoint Point, float Value)> data,
            IStyle style,
            IGradientBrush gradientRamp,
            float minDataValue,
            float maxDataValue)
        {
            data.ThrowIfNull(nameof(data));
            style.ThrowIfNull(nameof(style));
            // Equal bounds are allowed here; in that case every segment gets an empty colour from
            // GetColorForDataValue.
            if (minDataValue > maxDataValue)
                throw new ArgumentException($"{nameof(minDataValue)} must not be greater than {nameof(maxDataValue)}.");

            // Each segment joins point index and index + 1, so a list of n points draws n - 1
            // segments; with fewer than two points the loop body never runs and nothing is drawn.
            for (int index = 0; index < data.Count - 1; index++)
            {
                (CartesianPoint point, float value) pathPoint1 = data[index];
                (CartesianPoint point, float value) pathPoint2 = data[index + 1];
                
                // A segment takes the colour of the mean of its two end values, so values 2 and 6
                // colour the segment as if the data value were 4.
                float avgPathPointValue = (pathPoint1.value + pathPoint2.value) / 2;
                
                SKPoint point1 = new(pathPoint1.point.X, pathPoint1.point.Y);
                SKPoint point2 = new(pathPoint2.point.X, pathPoint2.point.Y);
                
                using SKPath path = new();
                path.MoveTo(point1);
                path.LineTo(point2);
                
                SKColor segmentColor = GetColorForDataValue(avgPathPointValue, gradientRamp, minDataValue, maxDataValue);

                using var paint = style.ToSKPaint();
                paint.IsAntialias = true;
                // The segment colour replaces whatever colour the style produced; the other paint
                // settings from the style are kept.
                paint.Color = segmentColor;
                Canvas.DrawPath(path, paint);
            }
        }
        
        /// <summary>
        /// Draws the specified path using the specified style.
        /// </summary>
        /// <param name="path">The path to draw.</param>
        /// <param name="style">The style.</param>
        public void DrawPath(IPath path, IStyle style)
        {
            path.ThrowIfNull(nameof(path));
            style.ThrowIfNull(nameof(style));

            // Only paths that wrap a Skia path are accepted; any other implementation of the path
            // interface throws.
            ISKPathWrapper wrappedPath = path.ThrowIfMistyped<ISKPathWrapper, IPath>();

            using SKPaint skPaint = style.ToSKPaint();
            Canvas.DrawPath(wrappedPath.SKPath, skPaint);
        }

        /// <summary>
        /// Draws the specified path using the specified style.
        /// </summary>
        /// <param name="path">The path to draw.</param>
        /// <param name="style">The style.</param>
        /// <param name="gradientBrush">The gradient to use for generating colours</param>
        public void DrawPath(IReadOnlyList<CartesianPoint> path, IStyle style, IGradientBrush? gradientBrush = null)
        {
            path.ThrowIfNull(nameof(path));
            style.ThrowIfNull(nameof(style));
            
            // A single point or an empty list has no segment to draw, so the call returns without
            // drawing.
            if (path.Count < 2)
                return;

            using var skPath = new SKPath();
            skPath.MoveTo(path[0].X, path[0].Y);
            for (var i = 1; i < path.Count; i++)
                skPath.LineTo(path[i].X, path[i].Y);
            using SKPaint skPaint = style.ToSKPaint(gradientBrush: gradientBrush, path: skPath);
            Canvas.DrawPath(skPath, skPaint);
        }

        /// <summary>
        /// Draws the specified circle at the specified point using the specified style.
        /// </summary>
        /// <param name="point">The location of the circle's centre.</param>
        /// <param name="radius">The circle's radius.</param>
        /// <param name="style">The style.</param>
        public void DrawCircle(CartesianPoint point, float radius, IStyle style)
        {
            // Zero and negative radii are rejected before the style is checked.
            if (radius <= 0)
                throw new ArgumentOutOfRangeException(nameof(radius), "Must be greater than 0.");
            style.ThrowIfNull(nameof(style));

            using SKPaint skPaint = style.ToSKPaint();
            Canvas.DrawCircle(new SKPoint(point.X, point.Y), radius, skPaint);
        }

        /// <summary>
        /// Draws a circle filled with a linear gradient.
        /// </summary>
        /// <param name="point">The location of the circle's centre.</param>
        /// <param name="radius">The circle's radius.</param>
        /// <param name="startPos">The start/end position for the gradient effect.</param>
        /// <param name="endPos">The start/end position for the gradient effect.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        public void DrawCircleWithLinearGradient(
            CartesianPoint point,
            float radius,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode)
        {
            if (radius <= 0.0)
                throw new ArgumentOutOfRangeException(nameof(radius), "Must be greater than 0.");
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = new SKPaint();
            // Passing no color positions lets Skia spread the colours evenly along the gradient
            // line.
            gradientPaint.Shader = SKShader.CreateLinearGradient(
                startPos.ToSKPoint(),
                endPos.ToSKPoint(),
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );
            Canvas.DrawCircle(new SKPoint(point.X, point.Y), radius, gradientPaint);
        }

        /// <summary>
        /// Draws a circle filled with a radial gradient.
        /// </summary>
        /// <param name="point">The location of the circle's centre.</param>
        /// <param name="radius">The circle's radius.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient radius.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradient radius.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        public void DrawCircleWithRadialGradient(
            CartesianPoint point,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode = TileMode.Clamp)
        {
            if (radius <= 0)
                throw new ArgumentOutOfRangeException(nameof(radius), "Must be greater than 0.");
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = new SKPaint();
            gradientPaint.Shader = SKShader.CreateRadialGradient(
                new SKPoint(point.X, point.Y),
                radius,
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );
            Canvas.DrawCircle(new SKPoint(point.X, point.Y), radius, gradientPaint);
        }

        /// <summary>
        /// Draws a circle filled with a radial gradient.
        /// </summary>
        /// <param name="point">The location of the circle's centre.</param>
        /// <param name="radius">The circle's radius.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient radius.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradient
        /// radius.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        /// <param name="gradientCentrePoint">The location of the gradient's centre.</param>
        /// <param name="gradientRadius">The gradient's radius; defaults to <paramref name="radius"/> when unspecified.</param>
        public void DrawCircleWithRadialGradient(
            CartesianPoint point,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode,
            CartesianPoint gradientCentrePoint,
            float? gradientRadius = null)
        {
            if (radius <= 0)
                throw new ArgumentOutOfRangeException(nameof(radius), "Must be greater than 0.");
            // Only a given gradient radius is checked; when it is left out, the circle radius is
            // used for the gradient.
            if (gradientRadius is <= 0)
                throw new ArgumentOutOfRangeException(nameof(gradientRadius), "Must be greater than 0.");
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = new SKPaint();
            // The gradient may be centred away from the circle centre, which gives an off-centre
            // highlight inside the circle.
            gradientPaint.Shader = SKShader.CreateRadialGradient(
                new SKPoint(gradientCentrePoint.X, gradientCentrePoint.Y),
                gradientRadius ?? radius,
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );
            Canvas.DrawCircle(new SKPoint(point.X, point.Y), radius, gradientPaint);
        }

        /// <summary>
        /// Width and height are passed as the last two values, matching the Skia overload that
        /// takes a position and a size.
        /// </summary>
        private void DrawRectangle(float x, float y, float width, float height, IStyle style)
        {
            style.ThrowIfNull(nameof(style));

            using var paint = style.ToSKPaint();
            Canvas.DrawRect(x, y, width, height, paint);
        }

        /// <summary>
        /// Draws the specified rectangle using the specified style.
        /// </summary>
        /// <param name="rectangle">The rectangle to draw.</param>
        /// <param name="style">The style.</param>
        public void DrawRectangle(RectangleF rectangle, IStyle style)
        {
            DrawRectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, style);
        }

        /// <summary>
        /// Draws the specified rectangle using the specified style.
        /// </summary>
        /// <param name="rectangle">The rectangle to draw.</param>
        /// <param name="style">The style.</param>
        public void DrawRectangle(Rectangle rectangle, IStyle style)
        {
            DrawRectangle(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, style);
        }

        /// <summary>
        /// Draws the specified text at the specified location using the specified style.
        /// </summary>
        /// <param name="text">The text to draw.</param>
        /// <param name="x">The x coordinate.</param>
        /// <param name="y">The y coordinate.</param>
        /// <param name="style">The style.</param>
        public void DrawText(string text, float x, float y, ITextStyle style)
        {
            text.ThrowIfNull(nameof(text));
            style.ThrowIfNull(nameof(style));

            using var paint = style.ToSKPaint();
            // Font lookup goes through the registrar given at construction.
            using var font = style.ToSKFont(m_fontRegistrar);
            Canvas.DrawText(text, x, y, font, paint);
        }

        /// <summary>
        /// Draws a linear gradient.
        /// </summary>
        /// <param name="area">The area (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="startPos">The start/end position for the gradient effect.</param>
        /// <param name="endPos">The start/end position for the gradient effect.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        public void DrawLinearGradient(RectangleF area, PointF startPos, PointF endPos, IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions, TileMode tileMode)
        {
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = new SKPaint();
            gradientPaint.Shader = SKShader.CreateLinearGradient(
                startPos.ToSKPoint(),
                endPos.ToSKPoint(),
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );

            Canvas.DrawRect(area.ToSKRect(), gradientPaint);
        }

        /// <summary>
        /// Draws a linear gradient.
        /// </summary>
        /// <param name="path">The path (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="startPos">The start/end position for the gradient effect.</param>
        /// <param name="endPos">The start/end position for the gradient effect.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        public void DrawLinearGradient(
            IPath path,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode = TileMode.Clamp)
        {
            colors.ThrowIfNull(nameof(colors));

            ISKPathWrapper pathWrapper = path.ThrowIfMistyped<ISKPathWrapper, IPath>();
            using SKPaint gradientPaint = new SKPaint();
            gradientPaint.Shader = SKShader.CreateLinearGradient(
                startPos.ToSKPoint(),
                endPos.ToSKPoint(),
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );
            
            Canvas.DrawPath(pathWrapper.SKPath, gradientPaint);
        }

        /// <summary>
        /// Draws a linear gradient.
        /// </summary>
        /// <param name="path">The path (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="startPos">The start/end position for the gradient effect.</param>
        /// <param name="endPos">The start/end position for the gradient effect.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        /// <param name="style">Style of <paramref name="path"/>.</param>
        public void DrawLinearGradient(
            IPath path,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode,
            IStyle style)
        {
            colors.ThrowIfNull(nameof(colors));

            ISKPathWrapper pathWrapper = path.ThrowIfMistyped<ISKPathWrapper, IPath>();
            using SKPaint gradientPaint = style.ToSKPaint();
            gradientPaint.Shader = SKShader.CreateLinearGradient(
                startPos.ToSKPoint(),
                endPos.ToSKPoint(),
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );
            
            Canvas.DrawPath(pathWrapper.SKPath, gradientPaint);
        }

        /// <summary>
        /// Draws a radial gradient clipped to the rectangle.
        /// </summary>
        /// <param name="area">The area (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="centre">The centre of the gradient.</param>
        /// <param name="radius">The radius of the gradient.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        public void DrawRadialGradient(
            RectangleF area,
            PointF centre,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode)
        {
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = new SKPaint();
            gradientPaint.Shader = SKShader.CreateRadialGradient(
                centre.ToSKPoint(),
                radius,
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode()
            );

            Canvas.DrawRect(area.ToSKRect(), gradientPaint);
        }

        /// <summary>
        /// Draws a sweeping rainbow gradient and clips it to the rectangle.
        /// </summary>
        /// <param name="area">The area (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="centre">The middle of the circle to draw.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        /// <param name="startAngle">The starting angle (in degrees) of the sweep, where 0 is to the right of center, before rotation.</param>
        /// <param name="endAngle">The ending angle (in degrees) of the sweep, relative to <paramref name="startAngle"/>.</param>
        /// <param name="style">Style of <paramref name="area"/>.</param>
        public void DrawSweepGradient(
            RectangleF area,
            PointF centre,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode,
            float startAngle,
            float endAngle,
            IStyle? style = null)
        {
            colors.ThrowIfNull(nameof(colors));

            using SKPaint gradientPaint = style == null ? new SKPaint() : style.ToSKPaint();
            gradientPaint.Shader = GetSKSweepGradient(centre, colors, colorPositions, tileMode, startAngle, endAngle);

            Canvas.DrawRect(area.ToSKRect(), gradientPaint);
        }

        /// <summary>
        /// Draws a sweeping rainbow gradient and clips it to the path.
        /// </summary>
        /// <param name="path">The path (in unrotated local space) to fill with gradient colours.</param>
        /// <param name="centre">The middle of the circle to draw.</param>
        /// <param name="colors">The colors to be evenly (or otherwise) distributed along the gradient line.</param>
        /// <param name="colorPositions">Explicit positions (usually just in {0, 1}) for the colors on the gradint line.</param>
        /// <param name="tileMode">Pattern repetition mode.</param>
        /// <param name="startAngle">The starting angle (in degrees) of the sweep, where 0 is to the right of center, before rotation.</param>
        /// <param name="endAngle">The ending angle (in degrees) of the sweep, relative to <paramref name="startAngle"/>.</param>
        /// <param name="style">Style of <paramref name="path"/>.</param>
        public void DrawSweepGradient(
            IPath path,
            PointF centre,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode,
            float startAngle,
            float endAngle,
            IStyle? style = null)
        {
            colors.ThrowIfNull(nameof(colors));

            ISKPathWrapper pathWrapper = path.ThrowIfMistyped<ISKPathWrapper, IPath>();
            using SKPaint gradientPaint = style == null ? new SKPaint() : style.ToSKPaint();
            gradientPaint.Shader = GetSKSweepGradient(centre, colors, colorPositions, tileMode, startAngle, endAngle);

            Canvas.DrawPath(pathWrapper.SKPath, gradientPaint);
        }

        /// <summary>
        /// Moves the canvas.
        /// </summary>
        /// <param name="dx">The x offset.</param>
        /// <param name="dy">The y offset.</param>
        [ExcludeFromCodeCoverage]
        public void Translate(float dx, float dy)
        {
            Canvas.Translate(dx, dy);
        }

        /// <summary>
        /// Rotates the canvas.
        /// </summary>
        /// <param name="degrees">Rotation angle, in degrees.</param>
        [ExcludeFromCodeCoverage]
        public void RotateDegrees(float degrees)
        {
            Canvas.RotateDegrees(degrees);
        }

        /// <summary>
        /// Rotates the canvas.
        /// </summary>
        /// <param name="degrees">Rotation angle, in degrees.</param>
        /// <param name="x">X coordinate around which the rotation is centered.</param>
        /// <param name="y">Y coordinate around which the rotation is centered.</param>
        [ExcludeFromCodeCoverage]
        public void RotateDegrees(float degrees, float x, float y)
        {
            Canvas.RotateDegrees(degrees, x, y);
        }

        /// <summary>
        /// Pushes current canvas state onto stack.
        /// </summary>
        /// <returns>Stack index which should be passed to <see cref="RestoreToCount"/> for this state to be restored.</returns>
        public int Save()
        {
            return Canvas.Save();
        }

        /// <summary>
        /// Restores a canvas state previously pushed onto the stack.
        /// </summary>
        public void Restore()
        {
            // A save count of 1 is the base state, so restoring from it is rejected here instead
            // of being passed to Skia.
            if (SaveCount <= 1)
                throw new InvalidOperationException("There is no saved state to restore.");

            Canvas.Restore();
        }

        /// <summary>
        /// Restores the canvas to a previously-saved state.
        /// </summary>
        /// <param name="count">State save count to restore; state items above this index in the stack are popped off the stack.</param>
        public void RestoreToCount(int count)
        {
            // Only counts up to the current save count are accepted, since larger ones would name
            // states that were never saved.
            if (count > SaveCount)
                throw new ArgumentOutOfRangeException(nameof(count), $"Must not be greater than {nameof(SaveCount)} ({SaveCount})");

            Canvas.RestoreToCount(count);
        }

        /// <summary>
        /// Gets the bounds in local space of the current clip, or an empty rectangle if there is no current clip.
        /// </summary>
        /// <returns>Clip rectangle in local space, or an empty rectangle.</returns>
        [ExcludeFromCodeCoverage]
        public RectangleF GetLocalClipBounds()
        {
            // When there is no clip to report, an empty rectangle is returned.
            if (Canvas.GetLocalClipBounds(out SKRect bounds))
                return bounds.ToRectangleF();
            return RectangleF.Empty;
        }

        /// <summary>
        /// Gets the bounds in device space of the current clip, or an empty rectangle if there is no current clip.
        /// </summary>
        /// <returns>Clip rectangle in device space, or an empty rectangle.</returns>
        [ExcludeFromCodeCoverage]
        public Rectangle GetDeviceClipBounds()
        {
            if (Canvas.GetDeviceClipBounds(out SKRectI bounds))
                return bounds.ToRectangle();
            return Rectangle.Empty;
        }

        /// <summary>
        /// Draws a <see cref="IPicture"/> onto the <see cref="ICanvasBase"/>.
        /// </summary>
        /// <param name="picture">The <see cref="IPicture"/>.</param>
        [ExcludeFromCodeCoverage]
        public void DrawPicture(IPicture picture)
        {
            ISKPictureWrapper pictureWrapper = picture.ThrowIfMistyped<ISKPictureWrapper, IPicture>();
            Canvas.DrawPicture(pictureWrapper.SKPicture);
        }

        /// <summary>
        /// Draws a <see cref="IPicture"/> onto the <see cref="ICanvasBase"/> with a specified size.
        /// </summary>
        /// <param name="picture">The <see cref="IPicture"/>.</param>
        /// <param name="area">The area (in unrotated local space) to display the <see cref="IPicture"/> in.</param>
        [ExcludeFromCodeCoverage]
        public void DrawPicture(IPicture picture, Rectangle area)
        {
            // The picture is used as a shader, so it fills the area and is not scaled to it.
            SKShader skShader = picture.ThrowIfMistyped<ISKPictureWrapper, IPicture>()
                .SKPicture.ToShader();
            using SKPaint paint = new SKPaint();
            paint.Shader = skShader;
            Canvas.DrawRect(area.ToSKRect(), paint);
        }

        /// <summary>
        /// Draws a <see cref="IPicture"/> onto the <see cref="ICanvasBase"/> with a specified offset.
        /// </summary>
        /// <param name="picture">The <see cref="IPicture"/>.</param>
        /// <param name="location">Upper-left/top-left corner of the <see cref="IPicture"/>.</param>
        [ExcludeFromCodeCoverage]
        public void DrawPicture(IPicture picture, PointF location)
        {
            ISKPictureWrapper pictureWrapper = picture.ThrowIfMistyped<ISKPictureWrapper, IPicture>();
            Canvas.DrawPicture(pictureWrapper.SKPicture, location.ToSKPoint());
        }

        /// <summary>
        /// Draws a <see cref="IPicture"/> onto the <see cref="ICanvasBase"/> with a specified offset and style.
        /// </summary>
        /// <param name="picture">The <see cref="IPicture"/>.</param>
        /// <param name="location">Upper-left/top-left corner of the <see cref="IPicture"/>.</param>
        /// <param name="style">The style.</param>
        [ExcludeFromCodeCoverage]
        public void DrawPicture(IPicture picture, PointF location, IStyle style)
        {
            style.ThrowIfNull(nameof(style));

            ISKPictureWrapper pictureWrapper = picture.ThrowIfMistyped<ISKPictureWrapper, IPicture>();
            using var paint = style.ToSKPaint();
            Canvas.DrawPicture(pictureWrapper.SKPicture, location.ToSKPoint(), paint);
        }

        /// <summary>
        /// Scales the canvas (uniformly).
        /// </summary>
        /// <param name="scaleFactor">The scale.</param>
        [ExcludeFromCodeCoverage]
        public void Scale(float scaleFactor)
        {
            Canvas.Scale(scaleFactor);
        }

        /// <summary>
        /// Scales the canvas (non-uniformly).
        /// </summary>
        /// <param name="scaleX">The x scale.</param>
        /// <param name="scaleY">The y scale.</param>
        [ExcludeFromCodeCoverage]
        public void Scale(float scaleX = 1.0f, float scaleY = 1.0f)
        {
            Canvas.Scale(scaleX, scaleY);
        }

        /// <summary>
        /// Scales the canvas (non-uniformly).
        /// </summary>
        /// <param name="point">The point at which scale is not applied.</param>
        /// <param name="scaleX">The x scale.</param>
        /// <param name="scaleY">The y scale.</param>
        [ExcludeFromCodeCoverage]
        public void Scale(PointF point, float scaleX = 1.0f, float scaleY = 1.0f)
        {
            Canvas.Scale(scaleX, scaleY, point.X, point.Y);
        }

        /// <summary>
        /// Clips the path using the channels specified by the operation.
        /// </summary>
        /// <param name="path">The path (in unrotated local space) that gets combined with the current clipping path using the specified operation.</param>
        /// <param name="clipOperation">The operation to apply when combining the path with the current clipping path.</param>
        /// <param name="antiAlias">If true, clip with antialiasing.</param>
        [ExcludeFromCodeCoverage]
        public void ClipPath(IPath path, ClipOperation clipOperation, bool antiAlias = false)
        {
            ISKPathWrapper pathWrapper = path.ThrowIfMistyped<ISKPathWrapper, IPath>();
            Canvas.ClipPath(pathWrapper.SKPath, clipOperation.ToSKClipOperation(), antiAlias);
        }

        /// <summary>
        /// Clips the specified rectangle using the channels specified by the operation.
        /// </summary>
        /// <param name="rectangle">The rectangle (in unrotated local space) that gets combined with the current clipping path using the specified operation.</param>
        /// <param name="clipOperation">The operation to apply when combining the path with the current clipping path.</param>
        /// <param name="antiAlias">If true, clip with antialiasing.</param>
        [ExcludeFromCodeCoverage]
        public void ClipRect(RectangleF rectangle, ClipOperation clipOperation = ClipOperation.Intersect, bool antiAlias = false)
        {
            Canvas.ClipRect(rectangle.ToSKRect(), clipOperation.ToSKClipOperation(), antiAlias);
        }

        #endregion

        #region Utility methods

        [ExcludeFromCodeCoverage]
        private static SKShader GetSKSweepGradient(
            PointF centre,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float>? colorPositions,
            TileMode tileMode,
            float startAngle,
            float endAngle)
        {
            // Rotating about the centre turns the sweep's zero angle to the start angle without
            // moving the gradient's centre.
            var matrix = SKMatrix.CreateRotationDegrees(startAngle, centre.X, centre.Y);
            // The sweep is built from angle 0 and rotated into place by the matrix, so only the
            // span matters; a start of 300 and an end of 60 give a span of -240, raised to 120.
            var angleSpan = endAngle - startAngle;
            if (angleSpan < 0)
                angleSpan += 360;
            // The sweep runs from 0 to the span in the shader's own space, and the matrix turns it
            // to the start angle.
            return SKShader.CreateSweepGradient(
                centre.ToSKPoint(),
                colors.Select(c => c.ToSKColor()).ToArray(),
                colorPositions?.ToArray(),
                tileMode.ToSKShaderTileMode(),
                0,
                angleSpan,
                matrix);
        }

        /// <summary>
        /// Returns an appropriate interpolated colour for the specified gradient and value within in a range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="brush">The gradient.</param>
        /// <param name="minValue">The minimum value in the range.</param>
        /// <param name="maxValue">The maximum value in the range.</param>
        private static SKColor GetColorForDataValue(float value, IGradientBrush brush, float minValue, float maxValue)
        {
            brush.ThrowIfNull(nameof(brush));

            // A zero-width range would divide by zero below, so it yields SKColor.Empty instead of
            // a ramp colour.
            if (Math.Abs(maxValue - minValue) < float.Epsilon)
                return SKColor.Empty;

            // Values are mapped onto 0..1 and clamped, so data outside the range takes the end
            // colour; with range 10..20, a value of 15 gives 0.5 and a value of 25 gives 1.
            float normalised = (value - minValue) / (maxValue - minValue);
            normalised = Math.Clamp(normalised, 0.0f, 1.0f);
            return EvaluateColorFromGradient(brush, normalised);
        }

        /// <summary>
        /// Returns an appropriate interpolated colour for the specified gradient and given position within the whole.
        /// </summary>
        /// <param name="brush">The gradient.</param>
        /// <param name="gradientPosition">The normalised (i.e. 0 to 1) position of the range to base the colour on.</param>
        private static SKColor EvaluateColorFromGradient(IGradientBrush brush, float gradientPosition)
        {
            IReadOnlyList<IGradientStop> gradientStops = brush.GradientStops;

            // Positions at or before the first stop, or at or after the last, take that stop's
            // colour unchanged; the stop list must hold at least one stop and be sorted by offset
            // for this and the binary search to hold.
            if (gradientPosition <= gradientStops[0].Offset)
                return new SKColor(gradientStops[0].Color);
            if (gradientPosition >= gradientStops.Last().Offset)
                return new SKColor(gradientStops.Last().Color);

            // A negative result is the bitwise complement of the first stop whose offset is
            // greater than the position; because both ends were handled above, that index lies
            // between 1 and Count - 1.
            int lowIndex = gradientStops.BinarySearch(0, gradientStops.Count, gradientPosition,
                (stop, position) => stop.Offset.CompareTo(position));

            IGradientStop leftStop;
            IGradientStop rightStop;
            // An exact match lands on a stop; then t below is 0 and the colour is that stop's
            // colour, unless the next stop shares its offset.
            if (lowIndex >= 0)
            {
                leftStop = gradientStops[lowIndex];
                rightStop = gradientStops[Math.Min(lowIndex + 1, gradientStops.Count - 1)];
            }
            else
            {
                int index = ~lowIndex;
                // With stops at 0, 0.5 and 1 and position 0.75, the search returns the complement
                // of 2, so the left stop is at 0.5 and the right stop at 1.
                leftStop = gradientStops[index - 1];
                rightStop = gradientStops[index];
            }

            // Calculate the interpolation factor between the two nearest gradient stops
            var positionRange = rightStop.Offset - leftStop.Offset;
            // Two stops at the same offset make the range zero; the division then gives a
            // non-finite t rather than throwing.
            var t = (gradientPosition - leftStop.Offset) / positionRange;

            // Interpolate the colour between the two gradient stops
            var color1 = new SKColor(leftStop.Color);
            var color2 = new SKColor(rightStop.Color);

            return new SKColor(
                Interpolate(color1.Red, color2.Red, t),
                Interpolate(color1.Green, color2.Green, t),
                Interpolate(color1.Blue, color2.Blue, t),
                Interpolate(color1.Alpha, color2.Alpha, t));
        }

        private static byte Interpolate(byte a, byte b, float t)
        {
            // Each channel moves linearly from a to b; with a = 100, b = 200 and t = 0.25 the
            // result is 125, the fraction being truncated by the cast.
            return (byte)(a + ((b - a) * t));
        }

        #endregion
    }
}
