using System;
using System.Drawing;

namespace GalriRa.Drawing
{
	/// <summary>
	/// A <see cref="Path"/> builder.
	/// </summary>
	public interface IPathBuilder : IDisposable
	{
		/// <summary>
		/// Adds a cubic bezier to the path.
		/// </summary>
		/// <param name="firstControl">The first control point.</param>
		/// <param name="secondControl">The second control point.</param>
		/// <param name="endPoint">The end point.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder CubicTo(PointF firstControl, PointF secondControl, PointF endPoint);

		/// <summary>
		/// Adds a cubic bezier to the path.
		/// </summary>
		/// <param name="x1">The first control point's x-coordinate.</param>
		/// <param name="y1">The first control point's y-coordinate.</param>
		/// <param name="x2">The second control point's x-coordinate.</param>
		/// <param name="y2">The second control point's y-coordinate.</param>
		/// <param name="endX">The end point's x-coordinate.</param>
		/// <param name="endY">The end point's y-coordinate. </param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder CubicTo(float x1, float y1, float x2, float y2, float endX, float endY);

		/// <summary>
		/// Moves to the specified <see cref="PointF"/> starting a new contour.
		/// </summary>
		/// <param name="point">The <see cref="PointF"/> to move to.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder MoveTo(PointF point);

		/// <summary>
		/// Moves to a <see cref="PointF"/> starting a new contour.
		/// </summary>
		/// <param name="x">The <see cref="PointF"/> x-coordinate.</param>
		/// <param name="y">The <see cref="PointF"/> y-coordinate.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder MoveTo(float x, float y);

		/// <summary>
		/// Adds a line with the specified <see cref="PointF"/>.
		/// </summary>
		/// <param name="point">The <see cref="PointF"/> to draw the line to.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder LineTo(PointF point);

		/// <summary>
		/// Adds a line to a <see cref="PointF"/>.
		/// </summary>
		/// <param name="x">The <see cref="PointF"/> x-coordinate.</param>
		/// <param name="y">The <see cref="PointF"/> y-coordinate.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder LineTo(float x, float y);

		/// <summary>
		/// Adds an arc to the path.
		/// </summary>
		/// <param name="point1">The first point of the tangent lines.</param>
		/// <param name="point2">The last point of the tangent lines.</param>
		/// <param name="radius">The radius of the arc.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder ArcTo(PointF point1, PointF point2, float radius);

		/// <summary>
		/// Adds an arc of an oval to the path.
		/// </summary>
		/// <param name="oval">The bounds of the oval the arc is taken from.</param>
		/// <param name="startAngle">The start angle in degrees.</param>
		/// <param name="sweepAngle">The sweep angle in degrees.</param>
		/// <param name="forceMoveTo">Whether to start a new contour at the beginning of the arc.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder ArcTo(RectangleF oval, float startAngle, float sweepAngle, bool forceMoveTo);

		/// <summary>
		/// Appends an elliptical arc to the path.
		/// Arc is implemented by one or more conics weighted to describe part of an oval with ovalWidth of radii.rx and ovalHeight of radii.ry,
		/// rotated by xAxisRotate degrees.
		/// Arc curves from the last point to xy.
		/// If the last point is _very_ close to xy, considers the arc to be a line.
		/// If either radii.rx or radii.ry is zero, considers the arc to be a line.
		/// If radii.rx or radii.ry are negative, the arc is flipped about the y-axis or x-axis, respectively.
		/// </summary>
		/// <param name="r">The radii.</param>
		/// <param name="xAxisRotate">The x axis rotate.</param>
		/// <param name="largeArc">Use the half of ellipsis with the larger arc.</param>
		/// <param name="sweep">Ellipsis orientation.</param>
		/// <param name="xy">The xy.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder ArcTo(PointF r, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, PointF xy);

		/// <summary>
		/// Adds an arc to the path.
		/// </summary>
		/// <param name="x1">The first tangent point's x-coordinate.</param>
		/// <param name="y1">The first tangent point's y-coordinate.</param>
		/// <param name="x2">The last tangent point's x-coordinate.</param>
		/// <param name="y2">The last tangent point's y-coordinate.</param>
		/// <param name="radius">The radius of the arc.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder ArcTo(float x1, float y1, float x2, float y2, float radius);

		/// <summary>
		/// Appends an elliptical arc to the path.
		/// Arc is implemented by one or more conics weighted to describe part of an oval with ovalWidth of radii.rx and ovalHeight of radii.ry,
		/// rotated by xAxisRotate degrees.
		/// Arc curves from the last point to (x, y).
		/// If the last point is _very_ close to (x, y), considers the arc to be a line.
		/// If either radii.rx or radii.ry is zero, considers the arc to be a line.
		/// If radii.rx or radii.ry are negative, the arc is flipped about the y-axis or x-axis, respectively.
		/// </summary>
		/// <param name="rx">The rx.</param>
		/// <param name="ry">The ry.</param>
		/// <param name="xAxisRotate">The x axis rotate.</param>
		/// <param name="largeArc">Use the half of ellipsis with the larger arc.</param>
		/// <param name="sweep">Ellipsis orientation.</param>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder ArcTo(float rx, float ry, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, float x, float y);

		/// <summary>
		/// Relative move to the specified <see cref="PointF"/> starting a new contour.
		/// </summary>
		/// <param name="point">The offset to move by.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RMoveTo(PointF point);

		/// <summary>
		/// Relative move to a <see cref="PointF"/> starting a new contour.
		/// </summary>
		/// <param name="dx">The x-offset.</param>
		/// <param name="dy">The y-offset.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RMoveTo(float dx, float dy);

		/// <summary>
		/// Relative adds a line with the specified <see cref="PointF"/>.
		/// </summary>
		/// <param name="point">The offset of the line's end.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RLineTo(PointF point);

		/// <summary>
		/// Relative adds a line to a <see cref="PointF"/>.
		/// </summary>
		/// <param name="dx">The x-offset.</param>
		/// <param name="dy">The y-offset.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RLineTo(float dx, float dy);

		/// <summary>
		/// Relative appends an elliptical arc to the path, with the end point given relative to the last point.
		/// Arc is implemented by one or more conics weighted to describe part of an oval with ovalWidth of radii.rx and ovalHeight of radii.ry,
		/// rotated by xAxisRotate degrees.
		/// If either radii.rx or radii.ry is zero, considers the arc to be a line.
		/// If radii.rx or radii.ry are negative, the arc is flipped about the y-axis or x-axis, respectively.
		/// </summary>
		/// <param name="r">The radii.</param>
		/// <param name="xAxisRotate">The x axis rotate.</param>
		/// <param name="largeArc">Use the half of ellipsis with the larger arc.</param>
		/// <param name="sweep">Ellipsis orientation.</param>
		/// <param name="xy">The xy.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RArcTo(PointF r, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, PointF xy);

		/// <summary>
		/// Relative appends an elliptical arc to the path, with the end point given relative to the last point.
		/// Arc is implemented by one or more conics weighted to describe part of an oval with ovalWidth of radii.rx and ovalHeight of radii.ry,
		/// rotated by xAxisRotate degrees.
		/// If either radii.rx or radii.ry is zero, considers the arc to be a line.
		/// If radii.rx or radii.ry are negative, the arc is flipped about the y-axis or x-axis, respectively.
		/// </summary>
		/// <param name="rx">The rx.</param>
		/// <param name="ry">The ry.</param>
		/// <param name="xAxisRotate">The x axis rotate.</param>
		/// <param name="largeArc">Use the half of ellipsis with the larger arc.</param>
		/// <param name="sweep">Ellipsis orientation.</param>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder RArcTo(float rx, float ry, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, float x, float y);

		/// <summary>
		/// Close will append a close-contour verb to the path.
		/// </summary>
		/// <returns>The current <see cref="IPathBuilder"/> instance.</returns>
		IPathBuilder Close();

		/// <summary>
		/// Returns a new immutable <see cref="Path"/> instance.
		/// </summary>
		/// <returns>
		/// A new <see cref="Path"/> instance.
		/// </returns>
		Path Build();
	}
}
