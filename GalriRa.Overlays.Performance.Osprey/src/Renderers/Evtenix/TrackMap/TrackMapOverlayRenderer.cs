/*
 * Draws a circular track map with a primary and a reference trajectory by configuring an injected
 * trajectory playback renderer and handing it all the drawing. Each render reads the canvas clip
 * bounds and rebuilds the origin only when the circular area changes. It regenerates the cached
 * screen points, positions and running distances only when the bounds or the track point
 * collection change. Line width, marker radius and drop shadow are then rescaled from the smaller
 * side of the bounds. Progress values that are NaN or off track reach the draw call as null, and
 * that call runs inside a Save/Restore pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Qualefen.Extensions;
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Maps;
using GalriRa.Overlays.Layout;
using GalriRa.Overlays.Performance.Osprey.Extensions;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.UI.Controls;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.TrackMap
{
    public class TrackMapOverlayRenderer : OverlayRendererBase<ITrackMapOverlay>
    {
        /// <summary>
        /// Blue marks the primary trajectory and orange the reference one, in both the fill styles
        /// set here and the line styles built in UpdateLineAndMarkerScale.
        /// </summary>
        private static readonly Color s_blue = Color.FromArgb(23, 187, 248);
        private static readonly Color s_orange = Color.FromArgb(244, 136, 35);
        private readonly ITrajectoryPlaybackRenderer m_trajectoryPlaybackRenderer;
        /// <summary>
        /// Screen points generated from the track points. This stays null until the first
        /// generation, and drawing is skipped while it is null.
        /// </summary>
        private IReadOnlyList<CartesianPoint> m_referenceLinePointsCache;
        /// <summary>
        /// This list and the next are parallel: index i holds the i-th point of the flattened
        /// segments and the running distance from the first point up to it.
        /// </summary>
        private readonly List<IGpsPoint2D> m_referenceLinesPositions;
        private readonly List<double> m_referenceLinesDistances;
        private readonly OriginPointFactory m_originPointFactory;
        private readonly IDistanceCalculator m_distanceCalculator;
        private readonly IImageFilterFactory m_imageFilterFactory;

        /// <summary>
        /// Built from the circular area's center and replaced only when the area differs from the
        /// last one seen.
        /// </summary>
        private IOriginPoint m_origin;

        /// <summary>
        /// Change-detection state. The constructor's starting values make the first render
        /// regenerate the caches and build the line styles.
        /// </summary>
        private RectangleF m_lastDrawnScreenBounds;
        private IEnumerable<IEnumerable<IGpsPoint2D>> m_lastSeenTrackMapPoints;
        private CircularArea m_lastSeenCircularArea;
        private int m_lastDrawnLineWidth;

        /// <summary>
        /// Each scale factor multiplies the smaller side of the bounds. For a 500 px side the line
        /// is 6 px, the marker radius 11.2 px and the shadow offset 7 px.
        /// </summary>
        private const double s_lineWidthScale = 0.012; // 5/416
        private const double s_markerRadiusScale = 0.0224;
        private const double s_dropShaddowYOffsetScale = 0.014;

        // Minimum sizes (for small displays)
        private const int s_minLineWidth = 2;
        private const int s_minMarkerRadius = 2;

        /// <summary>
        /// Fill styles depend only on colour, so they are set once here. Line styles depend on the
        /// canvas size and are built on the first render, because -1 never equals a width of at
        /// least 2.
        /// </summary>
        public TrackMapOverlayRenderer(ITrajectoryPlaybackRenderer trajectoryPlaybackRenderer, IDistanceCalculator distanceCalculator, OriginPointFactory originPointFactory, IImageFilterFactory imageFilterFactory)
        {
            m_trajectoryPlaybackRenderer = trajectoryPlaybackRenderer.ThrowIfNull(nameof(trajectoryPlaybackRenderer));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
            m_originPointFactory = originPointFactory.ThrowIfNull(nameof(originPointFactory));
            m_imageFilterFactory = imageFilterFactory.ThrowIfNull(nameof(imageFilterFactory));

            m_trajectoryPlaybackRenderer.PrimaryFillStyle = new Style
            {
                AntiAlias = true,
                Color = s_blue,
                FillStyle = FillStyle.Fill
            };

            m_trajectoryPlaybackRenderer.ReferenceFillStyle = new Style
            {
                AntiAlias = true,
                Color = s_orange,
                FillStyle = FillStyle.Fill,
            };

            m_referenceLinesPositions = new List<IGpsPoint2D>();
            m_referenceLinesDistances = new List<double>();

            m_lastDrawnScreenBounds = RectangleF.Empty;
            m_lastDrawnLineWidth = -1;
        }

        protected override void RenderOverlay(ITrackMapOverlay overlay, ICanvas canvas)
        {
            overlay.ThrowIfNull(nameof(overlay));
            canvas.ThrowIfNull(nameof(canvas));

            // With no points or no area, nothing is drawn and the caches keep their earlier
            // contents.
            if (overlay.TrackMapPoints != null && !(overlay.CircularArea is null))
            {
                var localBounds = (RectangleF)canvas.GetDeviceClipBounds();

                var center = GetCenterOfBounds(localBounds);

                if (!overlay.CircularArea.Equals(m_lastSeenCircularArea))
                {
                    m_origin = m_originPointFactory(m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(overlay.CircularArea.Center));
                    m_lastSeenCircularArea = overlay.CircularArea;
                }

                // Only update cache if points or scale has changed
                if (!localBounds.Equals(m_lastDrawnScreenBounds) || overlay.TrackMapPoints != m_lastSeenTrackMapPoints)
                {
                    // The scale is refreshed in the same pass as the points, so both match the
                    // current bounds.
                    m_trajectoryPlaybackRenderer.PxPerKm = GetPixelsPerKilometer(overlay, localBounds);

                    if (overlay.TrackMapPoints != null)
                    {
                        m_referenceLinePointsCache = m_trajectoryPlaybackRenderer.GenerateCartesianPoints(overlay.TrackMapPoints, m_origin, localBounds, center);
                    }

                    // Rebuilt in the same pass as the point cache, so the parallel lists match the
                    // points it was generated from.
                    UpdateReferenceDistancesAndPositions(overlay);

                    m_lastDrawnScreenBounds = localBounds;
                    m_lastSeenTrackMapPoints = overlay.TrackMapPoints;
                }

                // Runs every frame. Styles are rebuilt only when the integer width changes, but
                // the marker radius and shadow filter are set on every call.
                UpdateLineAndMarkerScale(localBounds);

                if (m_referenceLinePointsCache != null)
                {
                    canvas.Save();

                    canvas.NormalizeBounds(localBounds.Location, 1f);

                    double? progress = overlay.Progress;
                    double? referenceProgress = overlay.ReferenceProgress;

                    // NaN and off-track progress both become null, so Draw gets no progress for
                    // that trajectory.
                    if (progress.HasValue && double.IsNaN(progress.Value))
                    {
                        progress = null;
                    }

                    if (referenceProgress.HasValue && double.IsNaN(referenceProgress.Value))
                    {
                        referenceProgress = null;
                    }

                    if (overlay.IsOffTrack)
                    {
                        progress = null;
                    }

                    if (overlay.ReferenceIsOffTrack)
                    {
                        referenceProgress = null;
                    }

                    // Perform the drawing
                    m_trajectoryPlaybackRenderer.Draw(canvas, referenceProgress, progress, m_referenceLinePointsCache, localBounds, center, m_origin, m_referenceLinesDistances, m_referenceLinesPositions);

                    canvas.Restore();
                }
            }
        }

        /// <summary>
        /// prevPoint is not reset between segments, so distances keep adding across segment joins.
        /// Example: segment one holds A and B with A to B equal to 1.2, and segment two holds C
        /// with B to C equal to 0.5. The distances are then 0, 1.2 and 1.7. LastOrDefault runs only
        /// after the first add, so it never supplies its default.
        /// </summary>
        private void UpdateReferenceDistancesAndPositions(ITrackMapOverlay overlay)
        {
            m_referenceLinesDistances.Clear();
            m_referenceLinesPositions.Clear();

            if (overlay.TrackMapPoints != null)
            {
                IGpsPoint2D prevPoint = null;
                foreach (var points in overlay.TrackMapPoints)
                {
                    foreach (var point in points)
                    {
                        // Get the running total distance
                        if (prevPoint is null)
                        {
                            // Starting point must be 0 km
                            m_referenceLinesDistances.Add(0);
                        }
                        else
                        {
                            var delta = m_distanceCalculator.CalculateDistance(m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(prevPoint), m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(point));
                            m_referenceLinesDistances.Add(delta + m_referenceLinesDistances.LastOrDefault());
                        }

                        // Add the point
                        m_referenceLinesPositions.Add(point);

                        // Store the previous point for next loop
                        prevPoint = point;
                    }
                }
            }
        }

        private void UpdateLineAndMarkerScale(RectangleF screenBounds)
        {
            var scale = Math.Min(screenBounds.Width, screenBounds.Height);
            // Scale line width and marker radius based on map size
            var lineWidth = (int)Math.Max(scale * s_lineWidthScale, s_minLineWidth);
            var markerRadius = (float)Math.Max(scale * s_markerRadiusScale, s_minMarkerRadius);

            if (lineWidth != m_lastDrawnLineWidth)
            {
                m_trajectoryPlaybackRenderer.DefaultLineStyle = new Style
                {
                    AntiAlias = true,
                    Color = Color.White,
                    FillStyle = FillStyle.Stroke,
                    StrokeWidth = lineWidth,
                };

                m_trajectoryPlaybackRenderer.PrimaryLineStyle = new Style
                {
                    AntiAlias = true,
                    Color = s_blue,
                    FillStyle = FillStyle.Stroke,
                    StrokeWidth = lineWidth,
                };

                m_trajectoryPlaybackRenderer.ReferenceLineStyle = new Style
                {
                    AntiAlias = true,
                    Color = s_orange,
                    FillStyle = FillStyle.Stroke,
                    StrokeWidth = lineWidth,
                };

                m_lastDrawnLineWidth = lineWidth;
            }

            m_trajectoryPlaybackRenderer.MarkerRadius = markerRadius;
            // Only the vertical offset scales with the map. For a 200 px side it is 2.8 px.
            m_trajectoryPlaybackRenderer.DropShadowFilter = m_imageFilterFactory.CreateDropShadowOnly(0, (float)(s_dropShaddowYOffsetScale * scale), 0, 0, Color.Black);
        }

        /// <summary>
        /// Fits the area's diameter into the smaller side. A 0.5 km radius gives 1 km across, so
        /// bounds of 300 by 200 give min(300, 200) = 200 px per km.
        /// </summary>
        private static double GetPixelsPerKilometer(ITrackMapOverlay overlay, RectangleF localBounds)
        {
            var radiusInKm = overlay.CircularArea.Radius.Kilometers;
            var widthInKm = radiusInKm * 2;

            return Math.Min(localBounds.Width / widthInKm, localBounds.Height / widthInKm);
        }

        private static CartesianPoint GetCenterOfBounds(RectangleF screenBounds)
        {
            // Uses Left and Top, so the center stays correct when the bounds are offset from the
            // origin.
            return new CartesianPoint(screenBounds.Left + screenBounds.Width / 2, screenBounds.Top + screenBounds.Height / 2);
        }
    }
}
