/*
 * Draws a circular area of track as lines of one or more GPS point series plus up to two progress
 * markers, handing geometry and painting to an injected trajectory playback renderer.
 * RenderOverlay rebuilds the origin when the overlay's circular area changes. It rebuilds the
 * pixel scale, the cached Cartesian points and the cumulative distance list only when the canvas
 * bounds or the series instance change. Line styles are rebuilt only when their integer width
 * changes. Every frame it then sanitises both progress values and passes the caches to Draw inside
 * a Save/Restore pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Maps;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.UI.Controls;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.TrackMap;

/// <summary>
/// An overlay renderer that renders current position approximations on a track map from a set of coordinates.
/// Two point series can be rendered simultaneously.
/// </summary>
public class TrackMapOverlayRenderer : OverlayRendererBase<ITrackMapOverlay>
{
    private static readonly Color s_blue = Color.FromArgb(23, 187, 248);                    // #17BBF8
    private static readonly Color s_orange = Color.FromArgb(224, 106, 5);                   // #E06A05

    // Line width = short_dimension * s_lineWidthScale.
    private const double s_lineWidthScale = 0.012;
    // Marker radius = short_dimension * s_markerRadiusScale.
    private const double s_markerRadiusScale = 0.0224;
    private const int    s_minLineWidth       = 2;   // minimum readable line width at any resolution
    private const int    s_minMarkerRadius    = 2;   // minimum readable marker dot size

    /// <summary>
    /// Drop shadow used by the playback renderer: offsets DX 0 and DY 3 and blur sigma 3 on both
    /// axes, drawn in black.
    /// </summary>
    private const int    s_dropShadowDX = 0;
    private const int    s_dropShadowDY = 3;
    private const int    s_dropShadowSigmaX = 3;
    private const int    s_dropShadowSigmaY = 3;

    private readonly ITrajectoryPlaybackRenderer m_trajectoryPlaybackRenderer;
    /// <summary>
    /// Cartesian points from the last recalculation, reused every frame until the bounds or series
    /// change; null until the first recalculation.
    /// </summary>
    private IReadOnlyList<CartesianPoint> m_referenceLinePointsCache;
    /// <summary>
    /// Parallel lists: distance entry i is the running total from the first point up to position i,
    /// summed through the distance calculator.
    /// </summary>
    private readonly List<IGpsPoint2D> m_referenceLinesPositions;
    private readonly List<double> m_referenceLinesDistances;
    private readonly OriginPointFactory m_originPointFactory;
    private readonly IDistanceCalculator m_distanceCalculator;
    /// <summary>
    /// Origin built from the circular area's center and reassigned only when the area changes.
    /// </summary>
    private IOriginPoint m_origin;
        
    private RectangleF m_lastDrawnScreenBounds;
    /// <summary>
    /// The series is compared by reference, so a new collection instance triggers a rebuild even
    /// with identical contents, while mutating the same instance does not.
    /// </summary>
    private IEnumerable<IEnumerable<IGpsPoint2D>> m_lastSeenTrackMapPoints;
    private CircularArea m_lastSeenCircularArea;
    private int m_lastDrawnLineWidth;

    
    /// <summary>
    /// Constructor.
    /// </summary>
    public TrackMapOverlayRenderer(ITrajectoryPlaybackRenderer trajectoryPlaybackRenderer,
                                   IDistanceCalculator distanceCalculator,
                                   OriginPointFactory originPointFactory,
                                   IImageFilterFactory imageFilterFactory)
    {
        m_trajectoryPlaybackRenderer = trajectoryPlaybackRenderer.ThrowIfNull(nameof(trajectoryPlaybackRenderer));
        m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
        m_originPointFactory = originPointFactory.ThrowIfNull(nameof(originPointFactory));

        // Fill styles do not depend on canvas size and are set once; the stroke styles are created
        // in UpdateLineAndMarkerScale because their width follows the canvas.
        m_trajectoryPlaybackRenderer.PrimaryFillStyle = new Style {AntiAlias = true, Color = s_blue, FillStyle = FillStyle.Fill};
        m_trajectoryPlaybackRenderer.ReferenceFillStyle = new Style {AntiAlias = true, Color = s_orange, FillStyle = FillStyle.Fill};
        
        m_trajectoryPlaybackRenderer.DropShadowFilter = imageFilterFactory
                                                        .ThrowIfNull(nameof(imageFilterFactory))
                                                        .CreateDropShadowOnly(s_dropShadowDX, s_dropShadowDY, 
                                                                              s_dropShadowSigmaX, s_dropShadowSigmaY,
                                                                              Color.Black);

        m_referenceLinesPositions = new List<IGpsPoint2D>();
        m_referenceLinesDistances = new List<double>();
        m_lastDrawnScreenBounds = RectangleF.Empty;
        // -1 cannot equal any computed width, which is at least 2, so the first frame always
        // creates the line styles.
        m_lastDrawnLineWidth = -1;
    }


    protected override void RenderOverlay(ITrackMapOverlay overlay, ICanvas canvas)
    {
        overlay.ThrowIfNull(nameof(overlay));
        canvas.ThrowIfNull(nameof(canvas));

        // Without both a series and an area nothing is drawn, and every cache keeps its previous
        // contents.
        if (overlay.TrackMapPoints != null && overlay.CircularArea != null)
        {
            RectangleF localBounds = canvas.GetDeviceClipBounds();
            CartesianPoint currentCanvasCenter = GetCenterOfBounds(localBounds);

            // If the new origin is different than the last point, recalculate the relative Cartesian points
            if (!overlay.CircularArea.Equals(m_lastSeenCircularArea))
            {
                // The origin must be current before the Cartesian points are generated below,
                // since generation takes m_origin.
                m_origin = m_originPointFactory(m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(overlay.CircularArea.Center));
                m_lastSeenCircularArea = overlay.CircularArea;
            }
            
            // Only recalculate if the canvas dimensions and location have changed, or the point series has changed
            if (!localBounds.Equals(m_lastDrawnScreenBounds) || overlay.TrackMapPoints != m_lastSeenTrackMapPoints)
            {
                // Scale, Cartesian points and distances are recomputed together, then the bounds
                // and series are recorded so later frames with the same inputs skip this block.
                m_trajectoryPlaybackRenderer.PxPerKm = GetPixelsPerKilometer(overlay, localBounds);

                if (overlay.TrackMapPoints != null)
                    m_referenceLinePointsCache = m_trajectoryPlaybackRenderer.GenerateCartesianPoints(overlay.TrackMapPoints, m_origin, localBounds, currentCanvasCenter);

                UpdateReferenceDistancesAndPositions(overlay);

                m_lastDrawnScreenBounds = localBounds;
                m_lastSeenTrackMapPoints = overlay.TrackMapPoints;
            }

            UpdateLineAndMarkerScale(localBounds);

            if (m_referenceLinePointsCache != null)
            {
                canvas.Save();
                canvas.NormalizeBounds(localBounds.Location, 1f);

                double? progress = overlay.Progress;
                double? refProgress = overlay.ReferenceProgress;

                // NaN progress values are treated as no progress.
                if (progress.HasValue && double.IsNaN(progress.Value))
                    progress = null;
                if (refProgress.HasValue && double.IsNaN(refProgress.Value))
                    refProgress = null;

                // Don't draw the "marker" at progress if the vehicle has gone off track. We cannot determine where to draw on the map
                if (overlay.IsOffTrack)
                    progress = null;
                if (overlay.ReferenceIsOffTrack)
                    refProgress = null;

                // After the checks above either progress value may be null; the points, distances
                // and positions all come from the last recalculation.
                m_trajectoryPlaybackRenderer.Draw(canvas, refProgress, progress, m_referenceLinePointsCache, localBounds, currentCanvasCenter, m_origin, 
                                              m_referenceLinesDistances, m_referenceLinesPositions);
                
                canvas.Restore();
            }
        }
    }


    // Recalculates and caches the distances between all points of all paths, so they do not need to be recalculated per frame
    private void UpdateReferenceDistancesAndPositions(ITrackMapOverlay overlay)
    {
        m_referenceLinesDistances.Clear();
        m_referenceLinesPositions.Clear();

        if (overlay.TrackMapPoints != null)
        {
            // previousPoint is declared outside the series loop, so the running total continues
            // across series: only the first point overall gets 0, and the first point of a later
            // series adds its distance from the last point of the previous one.
            IGpsPoint2D previousPoint = null;

            foreach (IEnumerable<IGpsPoint2D> dataSeries in overlay.TrackMapPoints)
            {
                foreach (IGpsPoint2D currentPoint in dataSeries)
            {
                if (previousPoint == null)
                {
                    m_referenceLinesDistances.Add(0);
                }
                else
                {
                        // Each entry is the previous total plus this segment, so segments of 5 and
                        // 3 give entries 0, 5 and 8.
                        m_referenceLinesDistances.Add(m_distanceCalculator.CalculateDistance(m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(previousPoint), 
                                                                                         m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(currentPoint)) + m_referenceLinesDistances.LastOrDefault());
                    }

                m_referenceLinesPositions.Add(currentPoint);
                previousPoint = currentPoint;
            }
        }
    }
    }


    // Scales the line width and marker radius proportionally to the overlay's short canvas dimension.
    private void UpdateLineAndMarkerScale(RectangleF screenBounds)
    {
        float shortDim = Math.Min(screenBounds.Width, screenBounds.Height);
        // The int cast truncates: a 500 by 250 canvas gives shortDim 250, line width (int)3.0 = 3
        // and marker radius 5.6, while a 100 by 100 canvas gives 1.2, raised to the minimum 2, and
        // a radius of 2.24.
        int lineWidth = (int)Math.Max(shortDim * s_lineWidthScale, s_minLineWidth);
        float markerRadius = (float)Math.Max(shortDim * s_markerRadiusScale, s_minMarkerRadius);

        // Styles are rebuilt only when the truncated width changes, whereas the marker radius is
        // assigned every frame.
        if (lineWidth != m_lastDrawnLineWidth)
        {
            m_trajectoryPlaybackRenderer.DefaultLineStyle  = new Style {AntiAlias = true, Color = Color.White, FillStyle = FillStyle.Stroke, StrokeWidth = lineWidth};
            m_trajectoryPlaybackRenderer.PrimaryLineStyle  = new Style {AntiAlias = true, Color = s_blue,        FillStyle = FillStyle.Stroke, StrokeWidth = lineWidth};
            m_trajectoryPlaybackRenderer.ReferenceLineStyle = new Style {AntiAlias = true, Color = s_orange,     FillStyle = FillStyle.Stroke, StrokeWidth = lineWidth};
            m_lastDrawnLineWidth = lineWidth;
        }

        m_trajectoryPlaybackRenderer.MarkerRadius = markerRadius;
    }


    // The larger dimension of localBounds must correspond to 2x the radius of the overlay's CircularArea.
    private static double GetPixelsPerKilometer(ITrackMapOverlay overlay, RectangleF localBounds)
    {
        // Taking the smaller ratio fits the area's diameter into the canvas's shorter side: 400 by
        // 300 px with a 1 km radius gives min(200, 150) = 150 px per km.
        double diameter = overlay.CircularArea.Radius.Kilometers * 2;
        double xPxPerKm = localBounds.Width / diameter;
        double yPxPerKm = localBounds.Height / diameter;

        return Math.Min(xPxPerKm, yPxPerKm);
    }


    private static CartesianPoint GetCenterOfBounds(RectangleF screenBounds)
    {
        // The center is in device coordinates and includes the bounds offset: (10, 20, 100, 50)
        // gives (60, 45).
        return new CartesianPoint(screenBounds.Left + (screenBounds.Width / 2), screenBounds.Top + (screenBounds.Height / 2));
    }
}
