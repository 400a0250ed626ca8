/*
 * Draws a trajectory playback: a path already in screen coordinates, optional start and finish
 * bars, and up to two progress markers called reference and primary. Draw places each marker by
 * mapping its progress fraction onto a table of cumulative distances in GetMarkerPosition,
 * interpolating a GPS point and projecting it with ConvertWorldToScreen. It then paints layers in
 * order: drop shadows if a filter is set, the end bars, the path cut into three styled segments by
 * SplitLineByMarkers, and the markers on top. The public conversion helpers build Draw's
 * screen-space inputs using the same origin, screen center and PxPerKm scale.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Drawing;
using System.Drawing;
using GalriRa.Geo.Geodetics.Interpolation;
using Qualefen.Extensions;
using System.Collections.ObjectModel;
using Style = GalriRa.Drawing.Style;

namespace GalriRa.UI.Controls;

/// <summary>
/// Renders trajectory playback on a canvas
/// </summary>
public class TrajectoryPlaybackRenderer : ITrajectoryPlaybackRenderer
{
    private const float s_defaultMarkerRadius = 20f;
    private const double s_defaultPxPerKm = 100d;
    /// <summary>
    /// Scales the converter's Cartesian output down by a thousand before PxPerKm is applied, so
    /// PxPerKm sets the zoom.
    /// </summary>
    private const double s_metersToKilometers = 0.001;
    /// <summary>
    /// Quarter turn used to place the end-bar points at right angles to the path direction.
    /// </summary>
    private const double s_halfPi = System.Math.PI / 2;
    /// <summary>
    /// Builds full GPS points from 2D ones with altitude fixed at 0, so the converter and
    /// interpolator get a uniform input type.
    /// </summary>
    private readonly GpsPointSiFactory m_gpsPointSiFactory;
    private readonly IGpsToCartesianPointConverter m_gpsToCartesianPointConverter;
    private readonly IGpsPointInterpolator m_gpsPointInterpolator;

    private IStyle? m_defaultLineStyle;
    private IImageFilter? m_dropShadowFilter;
    /// <summary>
    /// Shadow styles stay null until DropShadowFilter is first set to a value other than its
    /// current one; after that, each change of filter replaces both objects. Draw reads them only
    /// while a filter is set.
    /// </summary>
    internal Style? m_dropShadowFillStyle;
    internal Style? m_dropShadowLineStyle;

    /// <summary>
    /// Default marker radius
    /// </summary>
    public float MarkerRadius { get; set; } = s_defaultMarkerRadius;

    /// <summary>
    /// Pixels per kilometer for scaling
    /// </summary>
    public double PxPerKm { get; set; } = s_defaultPxPerKm;

    /// <summary>
    /// Initializes an instance of the <see cref="TrajectoryPlaybackRenderer"/> class.
    /// </summary>
    public TrajectoryPlaybackRenderer(
        GpsPointSiFactory gpsPointSiFactory,
        IGpsToCartesianPointConverter gpsToCartesianPointConverter,
        IGpsPointInterpolator gpsPointInterpolator)
    {
        // All three collaborators are required; ThrowIfNull guards each one and supplies the value
        // to store.
        m_gpsPointSiFactory = gpsPointSiFactory.ThrowIfNull(nameof(gpsPointSiFactory));
        m_gpsToCartesianPointConverter = gpsToCartesianPointConverter.ThrowIfNull(nameof(gpsToCartesianPointConverter));
        m_gpsPointInterpolator = gpsPointInterpolator.ThrowIfNull(nameof(gpsPointInterpolator));
    }

    /// <summary>
    /// Gets or sets the default line style
    /// </summary>
    public IStyle? DefaultLineStyle
    {
        get => m_defaultLineStyle;
        set
        {
            // Keeps the shadow stroke as wide as the main stroke, falling back to 10 when the
            // style is cleared. Setting the style before or after the filter gives the same width,
            // because the filter setter also reads DefaultLineStyle.
            if (!ReferenceEquals(m_defaultLineStyle, value))
            {
                if (m_dropShadowLineStyle != null)
                {
                    m_dropShadowLineStyle.StrokeWidth = value?.StrokeWidth ?? 10f;
                }
                m_defaultLineStyle = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the primary line style for the progressive part of the trajectory line
    /// </summary>
    public IStyle? PrimaryLineStyle { get; set; }

    /// <summary>
    /// Gets or sets the reference line style for the progressive part of the trajectory line
    /// </summary>
    public IStyle? ReferenceLineStyle { get; set; }

    /// <summary>
    /// Gets or sets the primary fill style
    /// </summary>
    public IStyle? PrimaryFillStyle { get; set; }

    /// <summary>
    /// Gets or sets the reference fill style
    /// </summary>
    public IStyle? ReferenceFillStyle { get; set; }

    /// <summary>
    /// Gets or sets the drop shadow filter
    /// </summary>
    public IImageFilter? DropShadowFilter
    {
        get => m_dropShadowFilter;
        set
        {
            if (!ReferenceEquals(m_dropShadowFilter, value))
            {
                // New style objects replace the old ones rather than being mutated. Both shadows
                // are white, and only the line shadow is stroked, with the current default stroke
                // width.
                m_dropShadowLineStyle = new Style()
                {
                    ImageFilter = value,
                    Color = Color.White,
                    StrokeWidth = DefaultLineStyle?.StrokeWidth ?? 10f,
                    FillStyle = FillStyle.Stroke,
                    AntiAlias = true
                };
                m_dropShadowFillStyle = new Style()
                {
                    ImageFilter = value,
                    Color = Color.White,
                    AntiAlias = true
                };
                m_dropShadowFilter = value;
            }
        }
    }

    /// <summary>
    /// Draws the trajectory and markers on canvas
    /// </summary>
    public void Draw(
        ICanvas canvas,
        double? referenceProgress,
        double? primaryProgress,
        IReadOnlyList<CartesianPoint> referencePoints,
        RectangleF screenBounds,
        CartesianPoint screenCenter,
        IOriginPoint origin,
        IReadOnlyList<double> referenceLinesDistances,
        IReadOnlyList<IGpsPoint2D> referenceLinesPositions,
        IReadOnlyList<Color>? referenceMarkerGradientColors = null,
        IReadOnlyList<float>? referenceMarkerGradientPositions = null,
        IReadOnlyList<Color>? primaryMarkerGradientColors = null,
        IReadOnlyList<float>? primaryMarkerGradientPositions = null,
        IReadOnlyList<CartesianPoint>? startLine = null,
        IReadOnlyList<CartesianPoint>? finishLine = null)
    {
        // The path, distance table and position table are required. Both marker gradients and both
        // end lines are optional.
        canvas.ThrowIfNull(nameof(canvas));
        referencePoints.ThrowIfNull(nameof(referencePoints));
        referenceLinesDistances.ThrowIfNull(nameof(referenceLinesDistances));
        referenceLinesPositions.ThrowIfNull(nameof(referenceLinesPositions));

        // If either half of a marker's gradient pair is supplied, both halves go through
        // ThrowIfNull, so colors and positions are meant to come together.
        if (referenceMarkerGradientColors is not null || referenceMarkerGradientPositions is not null)
        {
            referenceMarkerGradientColors.ThrowIfNull(nameof(referenceMarkerGradientColors));
            referenceMarkerGradientPositions.ThrowIfNull(nameof(referenceMarkerGradientPositions));
        }
        if (primaryMarkerGradientColors is not null || primaryMarkerGradientPositions is not null)
        {
            primaryMarkerGradientColors.ThrowIfNull(nameof(primaryMarkerGradientColors));
            primaryMarkerGradientPositions.ThrowIfNull(nameof(primaryMarkerGradientPositions));
        }

        (CartesianPoint? referenceMarkerScreenPosition, int? referenceIndex, CartesianPoint? primaryMarkerScreenPosition, int? primaryIndex) =
            GetMarkerScreenPositions(
                screenBounds,
                screenCenter,
                referenceProgress,
                primaryProgress,
                origin,
                referenceLinesDistances,
                referenceLinesPositions);

        // Shadows are painted first so the real strokes and markers land over them. The shadow
        // follows the whole path whatever the progress values are.
        if (DropShadowFilter is not null)
        {
            canvas.DrawPath(referencePoints, m_dropShadowLineStyle);
            if (startLine is not null)
            {
                canvas.DrawPath(startLine, m_dropShadowLineStyle);
            }
            if (finishLine is not null)
            {
                canvas.DrawPath(finishLine, m_dropShadowLineStyle);
            }
            if (referenceMarkerScreenPosition is not null)
            {
                canvas.DrawCircle(referenceMarkerScreenPosition.Value, MarkerRadius, m_dropShadowFillStyle);
            }
            if (primaryMarkerScreenPosition is not null)
            {
                canvas.DrawCircle(primaryMarkerScreenPosition.Value, MarkerRadius, m_dropShadowFillStyle);
            }
        }

        // End bars go down before the trajectory, so the path's ends cover them where they
        // overlap.
        DrawEndLines(canvas, startLine, finishLine);

        DrawTrajectories(
            canvas,
            referenceProgress,
            primaryProgress,
            referencePoints,
            referenceMarkerScreenPosition,
            referenceIndex,
            primaryMarkerScreenPosition,
            primaryIndex);

        // A gradient, when given, takes the place of the fill style. Markers are drawn last so
        // they sit above the lines, and primary comes after reference so it covers it where they
        // overlap.
        if (referenceMarkerGradientColors is not null)
        {
            if (referenceMarkerScreenPosition is not null)
            {
                canvas.DrawCircleWithRadialGradient(referenceMarkerScreenPosition.Value, MarkerRadius, referenceMarkerGradientColors, referenceMarkerGradientPositions);
            }
        }
        else
        {
            if (referenceMarkerScreenPosition is not null)
            {
                canvas.DrawCircle(referenceMarkerScreenPosition.Value, MarkerRadius, ReferenceFillStyle);
            }
        }

        if (primaryMarkerGradientColors is not null)
        {
            if (primaryMarkerScreenPosition is not null)
            {
                canvas.DrawCircleWithRadialGradient(primaryMarkerScreenPosition.Value, MarkerRadius, primaryMarkerGradientColors, primaryMarkerGradientPositions);
            }
        }
        else
        {
            if (primaryMarkerScreenPosition is not null)
            {
                canvas.DrawCircle(primaryMarkerScreenPosition.Value, MarkerRadius, PrimaryFillStyle);
            }
        }
    }

    internal void DrawEndLines(
        ICanvas canvas,
        IReadOnlyList<CartesianPoint>? startLine,
        IReadOnlyList<CartesianPoint>? finishLine)
    {
        if (startLine is not null)
        {
            canvas.DrawPath(startLine, DefaultLineStyle);
        }
        if (finishLine is not null)
        {
            canvas.DrawPath(finishLine, DefaultLineStyle);
        }
    }

    internal void DrawTrajectories(
        ICanvas canvas,
        double? referenceProgress,
        double? primaryProgress,
        IReadOnlyList<CartesianPoint> referencePoints,
        CartesianPoint? referenceMarkerScreenPosition,
        int? referenceIndex,
        CartesianPoint? primaryMarkerScreenPosition,
        int? primaryIndex)
    {
        (IEnumerable<CartesianPoint> referenceSegment, IEnumerable<CartesianPoint> primarySegment, IEnumerable<CartesianPoint> remainingSegment) =
            SplitLineByMarkers(referencePoints, referenceIndex, primaryIndex);

        // The marker with lower progress closes the first segment and opens the middle one; the
        // other marker closes the middle one and opens the remainder. A null progress compares as
        // 0, and on a tie primary counts as the lower marker. Example: reference 0.3 and primary
        // 0.6 swap the defaults, so the first segment ends at the reference marker in
        // ReferenceLineStyle, the middle runs to the primary marker in PrimaryLineStyle, and the
        // rest uses DefaultLineStyle.
        CartesianPoint? primaryLeadingMarkerScreenPosition = primaryMarkerScreenPosition;
        CartesianPoint? primaryTrailingMarkerScreenPosition = referenceMarkerScreenPosition;
        IStyle? leadPrimaryLineStyle = PrimaryLineStyle;
        IStyle? leadReferenceLineStyle = ReferenceLineStyle;
        if ((primaryProgress ?? 0) > (referenceProgress ?? 0))
        {
            primaryLeadingMarkerScreenPosition = referenceMarkerScreenPosition;
            primaryTrailingMarkerScreenPosition = primaryMarkerScreenPosition;
            leadPrimaryLineStyle = ReferenceLineStyle;
            leadReferenceLineStyle = PrimaryLineStyle;
        }

        if (primaryLeadingMarkerScreenPosition is not null)
        {
            // Appending the interpolated marker point makes each segment end exactly at the marker
            // instead of at the last whole sample before it. The next segment is prepended with
            // the same point so there is no gap.
            referenceSegment = referenceSegment.Append(primaryLeadingMarkerScreenPosition.Value);
            primarySegment = primarySegment.Prepend(primaryLeadingMarkerScreenPosition.Value);
        }
        if (primaryTrailingMarkerScreenPosition is not null)
        {
            primarySegment = primarySegment.Append(primaryTrailingMarkerScreenPosition.Value);
            remainingSegment = remainingSegment.Prepend(primaryTrailingMarkerScreenPosition.Value);
        }

        // The spread turns the lazy Append and Prepend chains into concrete lists before DrawPath
        // gets them.
        canvas.DrawPath([.. referenceSegment], leadPrimaryLineStyle);
        canvas.DrawPath([.. primarySegment], leadReferenceLineStyle);
        canvas.DrawPath([.. remainingSegment], DefaultLineStyle);
    }

    internal CartesianPoint? GetMarkerScreenPosition(RectangleF screenBounds, CartesianPoint screenCenter, IGpsPoint2D? markerPosition, IOriginPoint origin)
    {
        if (markerPosition is not null)
        {
            // The in-bounds flag is dropped, so a marker outside the screen still gets a position.
            return ConvertWorldToScreen(markerPosition, origin, screenBounds, screenCenter).screenPoint;
        }
        return null;
    }

    /// <summary>
    /// Both markers are looked up in the same distance table. Each index also serves as a position
    /// in the screen path, so SplitLineByMarkers needs one screen point for each distance entry.
    /// </summary>
    private (CartesianPoint? reference, int? referenceIndex, CartesianPoint? primary, int? primaryIndex) GetMarkerScreenPositions(RectangleF screenBounds, CartesianPoint screenCenter, double? referenceProgress, double? primaryProgress, IOriginPoint origin, IReadOnlyList<double> referenceLinesDistances, IReadOnlyList<IGpsPoint2D> referenceLinesPositions)
    {
        return (
            GetMarkerScreenPosition(
                screenBounds,
                screenCenter,
                GetMarkerPosition(referenceProgress, out int? referenceIndex, referenceLinesDistances, referenceLinesPositions),
                origin),
            referenceIndex,
            GetMarkerScreenPosition(
                screenBounds,
                screenCenter,
                GetMarkerPosition(primaryProgress, out int? primaryIndex, referenceLinesDistances, referenceLinesPositions),
                origin),
            primaryIndex);
    }

    /// <summary>
    /// Converts a world point to screen coordinates
    /// </summary>
    public (CartesianPoint screenPoint, bool validScreenPoint) ConvertWorldToScreen(
        IGpsPoint2D point2D,
        IOriginPoint origin,
        RectangleF screenBounds,
        CartesianPoint screenCenter)
    {
        point2D.ThrowIfNull(nameof(point2D));
        origin.ThrowIfNull(nameof(origin));
        screenBounds.ThrowIfNull(nameof(screenBounds));
        screenCenter.ThrowIfNull(nameof(screenCenter));

        IGpsPoint location = GpsPoint2DToGpsPoint(point2D);
        ICartesianPoint2D cartesianPoint = m_gpsToCartesianPointConverter.Convert2D(location, origin);

        // Example: a converted point (1500, 500) with PxPerKm 100 and center (400, 300) maps to
        // (550, 250). Y is subtracted so that positive Cartesian Y moves up on a screen whose Y
        // grows downward.
        float screenX = (float)(screenCenter.X + (cartesianPoint.X * s_metersToKilometers * PxPerKm));
        float screenY = (float)(screenCenter.Y - (cartesianPoint.Y * s_metersToKilometers * PxPerKm));

        // The second value tells callers whether the point falls inside screenBounds.
        // RectangleF.Contains includes the left and top edges and excludes the right and bottom
        // ones.
        return (new CartesianPoint(screenX, screenY), screenBounds.Contains(new PointF(screenX, screenY)));
    }

    /// <summary>
    /// Converts a trajectory line to screen coordinates
    /// </summary>
    public IReadOnlyList<CartesianPoint> ConvertLineToScreenCoordinates(
        IEnumerable<IGpsPoint2D> line,
        IOriginPoint origin,
        RectangleF screenBounds,
        CartesianPoint screenCenter)
    {
        line.ThrowIfNull(nameof(line));
        origin.ThrowIfNull(nameof(origin));
        screenBounds.ThrowIfNull(nameof(screenBounds));
        screenCenter.ThrowIfNull(nameof(screenCenter));

        List<CartesianPoint> result = [];

        // Off-screen points are kept because the bounds flag is discarded here, so the line stays
        // continuous across the screen edge.
        foreach (IGpsPoint2D point in line)
        {
            (CartesianPoint cartesian, _) = ConvertWorldToScreen(point, origin, screenBounds, screenCenter);
            result.Add(cartesian);
        }

        return result;
    }

    /// <summary>
    /// Generates Cartesian points from coordinate lines
    /// </summary>
    public IReadOnlyList<CartesianPoint> GenerateCartesianPoints(
        IEnumerable<IEnumerable<IGpsPoint2D>> gpsPoints,
        IOriginPoint origin,
        RectangleF screenBounds,
        CartesianPoint screenCenter)
    {
        gpsPoints.ThrowIfNull(nameof(gpsPoints));
        origin.ThrowIfNull(nameof(origin));
        screenBounds.ThrowIfNull(nameof(screenBounds));
        screenCenter.ThrowIfNull(nameof(screenCenter));

        List<CartesianPoint> result = [];

        // All lines are joined in order into one flat list, with nothing marking where one line
        // ends and the next begins.
        foreach (IEnumerable<IGpsPoint2D> line in gpsPoints)
        {
            result.AddRange(ConvertLineToScreenCoordinates(line, origin, screenBounds, screenCenter));
        }

        return result;
    }

    /// <summary>
    /// Converts a GPS 2D point to a GPS point
    /// </summary>
    public IGpsPoint GpsPoint2DToGpsPoint(IGpsPoint2D point)
    {
        point.ThrowIfNull(nameof(point));
        // Only latitude and longitude carry over; altitude is always 0.
        return m_gpsPointSiFactory.Invoke(point.Latitude, point.Longitude, 0);
    }

    /// <summary>
    /// Gets the marker position at a specific progress
    /// </summary>
    internal IGpsPoint2D? GetMarkerPosition(double? trajectoryProgress, out int? index, IReadOnlyList<double> referenceLinesDistances, IReadOnlyList<IGpsPoint2D> referenceLinesPositions)
    {
        // A marker needs both a progress value and a non-empty distance table; otherwise there is
        // no marker and no index.
        if (trajectoryProgress is null || referenceLinesDistances.Count == 0)
        {
            index = null;
            return null;
        }

        // Progress is a fraction of the last, total distance, so the table must be non-decreasing.
        // Values outside 0 to 1 are not clamped: the search settles on the first or last pair and
        // t falls outside 0 to 1.
        double targetDistance = referenceLinesDistances.Last() * trajectoryProgress.Value;

        int left = 0;
        int right = referenceLinesDistances.Count - 1;

        // Binary search that narrows to a pair of neighbouring entries bracketing the target.
        // Example: distances [0, 100, 250, 400] with progress 0.5 give target 200. Mid 1 (100 ≤
        // 200) moves left to 1, then mid 2 (200 < 250) moves right to 2, and the loop stops. With
        // a single entry the loop never runs and left equals right.
        while (left + 1 < right)
        {
            int mid = (int)double.Floor((left + right) / 2.0);

            if (targetDistance < referenceLinesDistances[mid])
            {
                right = mid;
            }
            else
            {
                left = mid;
            }
        }

        // The reported index is the lower sample of the bracketing pair, which is the last path
        // sample before the marker.
        index = left;

        IGpsPoint leftGps = GpsPoint2DToGpsPoint(referenceLinesPositions[left]);
        IGpsPoint rightGps = GpsPoint2DToGpsPoint(referenceLinesPositions[right]);

        // Equal distances, from a repeated sample or a one-entry table, would make the division
        // below zero over zero, so the left point is returned as is.
        if (referenceLinesDistances[left] == referenceLinesDistances[right])
        {
            return leftGps;
        }

        // In the example above, t = (200 - 100) / (250 - 100) ≈ 0.667 between the samples at
        // indexes 1 and 2.
        double t = (targetDistance - referenceLinesDistances[left]) / (referenceLinesDistances[right] - referenceLinesDistances[left]);

        return m_gpsPointInterpolator.Interpolate(leftGps, rightGps, t);
    }

    internal static (IEnumerable<CartesianPoint> firstPart, IEnumerable<CartesianPoint> middlePart, IEnumerable<CartesianPoint> otherPart) SplitLineByMarkers(
        IReadOnlyList<CartesianPoint> referenceLinePointsCache,
        int? referenceIndex,
        int? primaryIndex)
    {
        // With no markers the whole path becomes the last part, which DrawTrajectories paints in
        // DefaultLineStyle.
        if (referenceIndex is null && primaryIndex is null)
        {
            return ([], [], referenceLinePointsCache);
        }
        else if (ShouldFlatten(referenceIndex, primaryIndex))
        {
            // Both indexes are 0 or null here, but not both null. When both are 0, this matches
            // the general split. When one is null and the other 0, the general split would leave
            // the first part empty and put the first point in the middle; here the first point
            // goes into the first part instead.
            List<CartesianPoint> first = new();
            List<CartesianPoint> last = new();
            if (referenceLinePointsCache.Count > 0)
            {
                first.Add(referenceLinePointsCache[0]);
            }
            if (referenceLinePointsCache.Count > 1)
            {
                last.AddRange(referenceLinePointsCache.Skip(1));
            }
            return (first, [], last);
        }
        else
        {
            // Each part ends with the sample just before its marker. Example: 10 points with
            // reference 3 and primary 6 give parts [0,4), [4,7) and [7,10), so the last part has
            // 10 - 4 - 3 = 3 points. A null index counts as -1, so its part is empty.
            int start = Math.Min(primaryIndex ?? -1, referenceIndex ?? -1) + 1;
            // Example with reference null and primary 5: start is 0 and size is 6, so the first
            // part is empty and the middle takes points 0 to 5.
            int size = Math.Abs((primaryIndex ?? -1) - (referenceIndex ?? -1));
            // The last part gets whatever remains after the first two parts, running to the end of
            // the path.
            int last = referenceLinePointsCache.Count - start - size;
            return (
                referenceLinePointsCache.GetRangeEnumerable(0, start),
                referenceLinePointsCache.GetRangeEnumerable(start, size),
                referenceLinePointsCache.GetRangeEnumerable(start + size, last)
            );
        }
    }

    internal static bool ShouldFlatten(int? referenceIndex, int? primaryIndex)
    {
        return
            (referenceIndex is null or 0) &&
            (primaryIndex is null or 0);
    }

    /// <summary>
    /// Generates the start or finish line in screen coordinates
    /// </summary>
    public Collection<CartesianPoint>? GenerateStartFinishLine(IEnumerable<IEnumerable<IGpsPoint2D>> referenceTrajectoryLines, double lineLength, IOriginPoint origin, RectangleF screenBounds, CartesianPoint screenCenter, bool startLine)
    {
        referenceTrajectoryLines.ThrowIfNull(nameof(referenceTrajectoryLines));
        origin.ThrowIfNull(nameof(origin));
        screenBounds.ThrowIfNull(nameof(screenBounds));
        screenCenter.ThrowIfNull(nameof(screenCenter));

        // Half of lineLength is later passed to Translate as a distance, and Translate rejects any
        // distance that is not positive.
        if (lineLength <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(lineLength), "Line length must be positive");
        }

        if (referenceTrajectoryLines.Any())
        {
            IEnumerable<IGpsPoint2D> targetEnd;
            // In both cases the first point taken is the path's end and the second is its
            // neighbour inward: the finish pair is reversed so it matches the start pair.
            if (startLine)
            {
                targetEnd = referenceTrajectoryLines.First().Take(2);
            }
            else
            {
                targetEnd = referenceTrajectoryLines.Last().TakeLast(2).Reverse();
            }
            // A line with fewer than two points has no direction, so no bar is made.
            if (targetEnd.Count() == 2)
            {
                (CartesianPoint endPointA, bool isInBoundsA) = ConvertWorldToScreen(targetEnd.First(), origin, screenBounds, screenCenter);
                (CartesianPoint endPointB, bool isInBoundsB) = ConvertWorldToScreen(targetEnd.Last(), origin, screenBounds, screenCenter);
                // Both points must be on screen; otherwise the result is null.
                if (isInBoundsA && isInBoundsB)
                {
                    double xDiff = endPointB.X - endPointA.X;
                    double yDiff = endPointB.Y - endPointA.Y;
                    double directionRads = Math.Atan2(yDiff, xDiff);

                    // Adding π points away from the path, so the bar sits half a stroke beyond the
                    // end of the thick line and does not overlap it. DefaultLineStyle must be set
                    // here and its StrokeWidth must be positive, or Translate throws.
                    CartesianPoint alignedEndPoint = Translate(endPointA, directionRads + Math.PI, DefaultLineStyle!.StrokeWidth * 0.5);

                    // Example: end point (100, 50) with direction 0, stroke 10 and lineLength 40
                    // shifts to (95, 50), giving bar ends (95, 30) and (95, 70).
                    Collection<CartesianPoint> lineEnd = new()
                    {
                        Translate(alignedEndPoint, directionRads - s_halfPi, lineLength / 2),
                        Translate(alignedEndPoint, directionRads + s_halfPi, lineLength / 2)
                    };
                    return lineEnd;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The angle is measured from the +X axis in screen space, where Y grows downward, so larger
    /// angles turn clockwise on screen.
    /// </summary>
    internal static CartesianPoint Translate(CartesianPoint point, double bearingRads, double distance)
    {
        point.ThrowIfNull(nameof(point));
        // Zero is rejected as well as negative values, so every caller must pass a strictly
        // positive distance.
        if (distance <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(distance), "Distance must be positive");
        }

        float dX = (float)(distance * Math.Cos(bearingRads));
        float dY = (float)(distance * Math.Sin(bearingRads));
        return new CartesianPoint(point.X + dX, point.Y + dY);
    }
}
