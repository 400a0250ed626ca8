/*
 * Offers a fluent builder that records path commands into an SKPath it owns, forwarding each
 * command to SkiaSharp. PointF, RectangleF and the arc enums are converted by extension methods,
 * and every command returns the builder for chaining. Build passes the SKPath to a new Path and
 * clears the field. After that, any further command or Build throws InvalidOperationException, and
 * Dispose has nothing left to release. A builder is therefore used in this order: commands, one
 * Build, then Dispose.
 */
using System;
using System.Drawing;
using GalriRa.Drawing.Extensions;
using SkiaSharp;

namespace GalriRa.Drawing
{
    public class PathBuilder : IPathBuilder
    {
        #region Fields

        /// <summary>
        /// Non-null from construction until Build, then null, which marks the builder as spent.
        /// </summary>
        private SKPath? m_skPath;
        private bool m_isDisposed = false;

        #endregion Fields

        #region Constructors

        public PathBuilder()
        {
            m_skPath = new SKPath();
        }

        #endregion Constructors

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// After Build, m_skPath is null, so disposal frees nothing; the returned Path now owns the
        /// SKPath.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_isDisposed && disposing)
            {
                m_isDisposed = true;
                m_skPath?.Dispose();
            }
        }

        /// <summary>
        /// Every command reads the path through this property, so any call on a spent builder fails
        /// here first.
        /// </summary>
        private SKPath SKPath => m_skPath ?? throw new InvalidOperationException($"This instance of {nameof(PathBuilder)} cannot be used again after calling {nameof(Build)}.");

        #endregion Methods

        #region Interface Implementations

        #region IPathBuilder

        public IPathBuilder CubicTo(PointF firstControl, PointF secondControl, PointF endPoint)
        {
            SKPath.CubicTo(firstControl.ToSKPoint(), secondControl.ToSKPoint(), endPoint.ToSKPoint());
            return this;
        }

        public IPathBuilder CubicTo(float x1, float y1, float x2, float y2, float endX, float endY)
        {
            SKPath.CubicTo(x1, y1, x2, y2, endX, endY);
            return this;
        }

        /// <summary>
        /// Starts a new contour; later LineTo, CubicTo and arc calls continue from this point.
        /// </summary>
        public IPathBuilder MoveTo(PointF point)
        {
            SKPath.MoveTo(point.ToSKPoint());
            return this;
        }

        public IPathBuilder MoveTo(float x, float y)
        {
            SKPath.MoveTo(x, y);
            return this;
        }

        public IPathBuilder LineTo(PointF point)
        {
            SKPath.LineTo(point.ToSKPoint());
            return this;
        }

        public IPathBuilder LineTo(float x, float y)
        {
            SKPath.LineTo(x, y);
            return this;
        }

        /// <summary>
        /// Tangent arc: adds an arc of the given radius that touches the line from the current
        /// point to point1 and the line from point1 to point2.
        /// </summary>
        public IPathBuilder ArcTo(PointF point1, PointF point2, float radius)
        {
            SKPath.ArcTo(point1.ToSKPoint(), point2.ToSKPoint(), radius);
            return this;
        }

        /// <summary>
        /// Angles are in degrees; forceMoveTo true begins a new contour at the arc start instead of
        /// joining it to the current point with a line.
        /// </summary>
        public IPathBuilder ArcTo(RectangleF oval, float startAngle, float sweepAngle, bool forceMoveTo)
        {
            SKPath.ArcTo(oval.ToSKRect(), startAngle, sweepAngle, forceMoveTo);
            return this;
        }

        /// <summary>
        /// SVG-style elliptical arc: r holds the x and y radii, xy is the end point, and largeArc
        /// with sweep choose one of the four arcs through the two points.
        /// </summary>
        public IPathBuilder ArcTo(PointF r, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, PointF xy)
        {
            SKPath.ArcTo(r.ToSKPoint(), xAxisRotate, largeArc.ToSKPathArcSize(), sweep.ToSKPathDirection(), xy.ToSKPoint());
            return this;
        }

        public IPathBuilder ArcTo(float x1, float y1, float x2, float y2, float radius)
        {
            SKPath.ArcTo(x1, y1, x2, y2, radius);
            return this;
        }

        public IPathBuilder ArcTo(float rx, float ry, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, float x, float y)
        {
            SKPath.ArcTo(rx, ry, xAxisRotate, largeArc.ToSKPathArcSize(), sweep.ToSKPathDirection(), x, y);
            return this;
        }

        /// <summary>
        /// Relative move: the point is an offset from the last point, so from (10,10) an RMoveTo of
        /// (5,0) lands on (15,10).
        /// </summary>
        public IPathBuilder RMoveTo(PointF point)
        {
            SKPath.RMoveTo(point.ToSKPoint());
            return this;
        }

        public IPathBuilder RMoveTo(float dx, float dy)
        {
            SKPath.RMoveTo(dx, dy);
            return this;
        }

        public IPathBuilder RLineTo(PointF point)
        {
            SKPath.RLineTo(point.ToSKPoint());
            return this;
        }

        public IPathBuilder RLineTo(float dx, float dy)
        {
            SKPath.RLineTo(dx, dy);
            return this;
        }

        /// <summary>
        /// Relative SVG arc; xy is an offset from the current point, not an absolute end point.
        /// </summary>
        public IPathBuilder RArcTo(PointF r, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, PointF xy)
        {
            SKPath.RArcTo(r.ToSKPoint(), xAxisRotate, largeArc.ToSKPathArcSize(), sweep.ToSKPathDirection(), xy.ToSKPoint());
            return this;
        }

        public IPathBuilder RArcTo(float rx, float ry, float xAxisRotate, PathArcSize largeArc, PathDirection sweep, float x, float y)
        {
            SKPath.RArcTo(rx, ry, xAxisRotate, largeArc.ToSKPathArcSize(), sweep.ToSKPathDirection(), x, y);
            return this;
        }

        /// <summary>
        /// Adds a line back to the start of the current contour and ends that contour.
        /// </summary>
        public IPathBuilder Close()
        {
            SKPath.Close();
            return this;
        }

        /// <summary>
        /// Returns the concrete Path; a second Build call throws, because the SKPath property is
        /// read before the wrapper is made.
        /// </summary>
        public Path Build()
        {
            var pathWrapper = new Path(SKPath);
            // Clearing the field moves ownership to the wrapper, so this builder's Dispose cannot
            // free a path the Path still uses.
            m_skPath = null;
            return pathWrapper;
        }

        #endregion IPathBuilder

        #endregion Interface Implementations
    }
}
