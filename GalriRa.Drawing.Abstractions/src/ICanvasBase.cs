/*
 * Declares the drawing-surface contract shared by the canvas types. It draws shapes, text,
 * pictures and gradients, each with an IStyle or with explicit colour lists and a TileMode. It
 * also has transform calls (Translate, RotateDegrees, Scale), clip calls (ClipPath, ClipRect) and
 * a stack of saved states. Save reports the SaveCount from before the push, and that number can
 * later go to RestoreToCount to unwind several nested saves in one call. The surface is
 * IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GalriRa.Drawing
{
    public interface ICanvasBase : IDisposable
    {
        /// <summary>
        /// This is the same kind of number that Save returns and that RestoreToCount accepts.
        /// </summary>
        int SaveCount { get; }

        void Clear(Color color);

        /// <summary>
        /// Each vertex pairs a position with a data value, and minDataValue and maxDataValue give
        /// the value range that goes with gradientRamp.
        /// </summary>
        void DrawColoredPathSegments(
            IReadOnlyList<(CartesianPoint Point, float Value)> data,
            IStyle style,
            IGradientBrush gradientRamp,
            float minDataValue,
            float maxDataValue);

        void DrawPath(IPath path, IStyle style);

        /// <summary>
        /// Takes raw CartesianPoints instead of an IPath; gradientBrush is optional and defaults to
        /// null.
        /// </summary>
        void DrawPath(
            IReadOnlyList<CartesianPoint> path,
            IStyle style,
            IGradientBrush gradientBrush = null);

        void DrawCircle(
            CartesianPoint point,
            float radius,
            IStyle style);

        /// <summary>
        /// Unlike the radial overloads, this one has no default for tileMode, so it must always be
        /// given.
        /// </summary>
        void DrawCircleWithLinearGradient(
            CartesianPoint point,
            float radius,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode);

        /// <summary>
        /// tileMode defaults to Clamp, and the gradient is not given its own centre or radius.
        /// </summary>
        void DrawCircleWithRadialGradient(
            CartesianPoint point,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode = TileMode.Clamp);

        /// <summary>
        /// Lets the gradient centre differ from the circle centre; gradientRadius is nullable and
        /// defaults to null.
        /// </summary>
        void DrawCircleWithRadialGradient(
            CartesianPoint point,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode,
            CartesianPoint gradientCentrePoint,
            float? gradientRadius = null);

        /// <summary>
        /// Float and integer rectangle overloads of the same call.
        /// </summary>
        void DrawRectangle(RectangleF rectangle, IStyle style);

        void DrawRectangle(Rectangle rectangle, IStyle style);

        /// <summary>
        /// The text is placed at x, y using an ITextStyle, which carries the font, size and
        /// HorizontalTextAlignment.
        /// </summary>
        void DrawText(string text, float x, float y, ITextStyle style);

        void Translate(float dx, float dy);

        void RotateDegrees(float degrees);

        /// <summary>
        /// Takes the x, y point that the rotation turns about.
        /// </summary>
        void RotateDegrees(float degrees, float x, float y);

        /// <summary>
        /// The overloads add a location, a target area, or a location with an IStyle; IPicture
        /// exposes an optional CullRect.
        /// </summary>
        void DrawPicture(IPicture picture);

        void DrawPicture(IPicture picture, PointF location);

        void DrawPicture(IPicture picture, Rectangle area);

        void DrawPicture(IPicture picture, PointF location, IStyle style);

        /// <summary>
        /// Saves the current state of this <see cref="ICanvasBase"/>.
        /// </summary>
        /// <returns>The <see cref="SaveCount" /> before Save() was called.</returns>
        int Save();

        /// <summary>
        /// Restores the last saved state of this <see cref="ICanvas" />.
        /// </summary>
        void Restore();

        /// <summary>
        /// Restores this <see cref="ICanvasBase" /> to its state when SaveCount was the given count.
        /// </summary>
        /// <param name="count"></param>
        void RestoreToCount(int count);

        /// <summary>
        /// Returns the current clip as float local bounds, while GetDeviceClipBounds returns
        /// integer device bounds.
        /// </summary>
        RectangleF GetLocalClipBounds();

        Rectangle GetDeviceClipBounds();

        void Scale(float scaleFactor);

        /// <summary>
        /// Scale(2f) binds to Scale(float scaleFactor) and not to this method, because C# prefers
        /// the overload that needs no default arguments. Scale(scaleY: 2f) leaves scaleX at 1.0.
        /// </summary>
        void Scale(float scaleX = 1.0f, float scaleY = 1.0f);

        /// <summary>
        /// Adds a PointF to scale about, and keeps the same 1.0 defaults for each axis.
        /// </summary>
        void Scale(PointF point, float scaleX = 1.0f, float scaleY = 1.0f);

        /// <summary>
        /// The area overload has no default for tileMode, while the first path overload defaults to
        /// Clamp.
        /// </summary>
        void DrawLinearGradient(
            RectangleF area,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode);

        void DrawLinearGradient(
            IPath path,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode = TileMode.Clamp);

        /// <summary>
        /// Same as the path overload above but takes an IStyle, with no default for tileMode.
        /// </summary>
        void DrawLinearGradient(
            IPath path,
            PointF startPos,
            PointF endPos,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode,
            IStyle style);

        /// <summary>
        /// Radial gradient over an area from a centre and radius; every argument is required.
        /// </summary>
        void DrawRadialGradient(
            RectangleF area,
            PointF centre,
            float radius,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode);

        /// <summary>
        /// Angles bound the sweep, and style is optional and defaults to null.
        /// </summary>
        void DrawSweepGradient(
            RectangleF area,
            PointF centre,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode,
            float startAngle,
            float endAngle,
            IStyle style = null);

        /// <summary>
        /// Path variant of the sweep gradient, with the same optional style.
        /// </summary>
        void DrawSweepGradient(
            IPath path,
            PointF centre,
            IReadOnlyList<Color> colors,
            IReadOnlyList<float> colorPositions,
            TileMode tileMode,
            float startAngle,
            float endAngle,
            IStyle style = null);

        /// <summary>
        /// ClipPath requires the clipOperation, while ClipRect defaults it to Intersect; both
        /// default antiAlias to false.
        /// </summary>
        void ClipPath(IPath path, ClipOperation clipOperation, bool antiAlias = false);

        void ClipRect(RectangleF rectangle, ClipOperation clipOperation = ClipOperation.Intersect, bool antiAlias = false);
    }
}
