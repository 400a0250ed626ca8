/*
 * Draws playback of a primary and a reference trajectory onto an ICanvas, and converts GPS
 * positions into screen coordinates relative to an origin, screen bounds and screen centre. Draw
 * takes the reference points already in Cartesian form, and the line conversion methods return
 * that same list type. GenerateStartFinishLine can build the optional start and finish lines from
 * the reference trajectory. The styles, marker radius, scale and drop-shadow filter are settable
 * state on the renderer, shared by every Draw call.
 */
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace GalriRa.UI.Controls
{
    public interface ITrajectoryPlaybackRenderer
    {
        IStyle DefaultLineStyle { get; set; }

        IStyle PrimaryLineStyle { get; set; }
        
        IStyle ReferenceLineStyle { get; set; }

        IStyle PrimaryFillStyle { get; set; }

        IStyle ReferenceFillStyle { get; set; }

        float MarkerRadius { get; set; }

        double PxPerKm { get; set; }

        IImageFilter DropShadowFilter { get; set; }

        /// <summary>
        /// Both progress values are nullable. The gradient colour and position lists, the start
        /// line and the finish line are optional and default to null.
        /// </summary>
        void Draw(
            ICanvas canvas,
            double? referenceProgress,
            double? primaryProgress,
            IReadOnlyList<CartesianPoint> referencePoints,
            RectangleF screenBounds,
            CartesianPoint screenCenter,
            IOriginPoint origin,
            IReadOnlyList<double> referenceLinesDistances,
            IReadOnlyList<IGpsPoint2D> referenceLinesPositions,
            IReadOnlyList<Color> referenceMarkerGradientColors = null,
            IReadOnlyList<float> referenceMarkerGradientPositions = null,
            IReadOnlyList<Color> primaryMarkerGradientColors = null,
            IReadOnlyList<float> primaryMarkerGradientPositions = null,
            IReadOnlyList<CartesianPoint> startLine = null,
            IReadOnlyList<CartesianPoint> finishLine = null);
        
        (CartesianPoint screenPoint, bool validScreenPoint) ConvertWorldToScreen(
            IGpsPoint2D point2D, IOriginPoint origin, RectangleF screenBounds, CartesianPoint screenCenter);

        IReadOnlyList<CartesianPoint> ConvertLineToScreenCoordinates(IEnumerable<IGpsPoint2D> line, IOriginPoint origin, RectangleF screenBounds, CartesianPoint screenCenter);

        IReadOnlyList<CartesianPoint> GenerateCartesianPoints(IEnumerable<IEnumerable<IGpsPoint2D>> gpsPoints, IOriginPoint origin, RectangleF screenBounds, CartesianPoint screenCenter);

        /// <summary>
        /// Turns a 2D GPS point into the IGpsPoint form.
        /// </summary>
        IGpsPoint GpsPoint2DToGpsPoint(IGpsPoint2D point);

        /// <summary>
        /// The startLine flag selects between building the start line and the finish line, using
        /// lineLength and the same screen mapping inputs as the other conversions.
        /// </summary>
        Collection<CartesianPoint> GenerateStartFinishLine(IEnumerable<IEnumerable<IGpsPoint2D>> referenceTrajectoryLines, double lineLength, IOriginPoint origin, RectangleF screenBounds, CartesianPoint screenCenter, bool startLine);
    }
}
