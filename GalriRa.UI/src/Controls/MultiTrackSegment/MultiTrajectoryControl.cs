using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using GalriRa.UI.Controls.Canvas;
using GalriRa.UI.Controls.MultiTrackSegment.Markers;
using Qualefen.Extensions;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace GalriRa.UI.Controls.MultiTrackSegment;

/// <summary>
/// Provides a custom control that displays and synchronizes two GPS trajectories (primary and secondary) with a reference
/// segment on a map canvas.
/// </summary>
/// <remarks>The MultiTrajectoryControl enables visualization and comparison of two GPS tracks alongside a
/// designated reference track. It handles geographic calculations such as distance, angle, and pixel conversion, and
/// ensures that the view automatically adjusts to accommodate all relevant routes. This control is suitable for use
/// cases such as fleet tracking, navigation comparison, or analysis of multiple GPS-enabled devices. All rendering and
/// input event handling are performed within the control, and properties allow customization of appearance and
/// interaction modes.</remarks>
public class MultiTrajectoryControl : TrajectoryControlBase
{
    private bool m_disposed;
    private IOriginPoint? m_origin;
    private double m_pxPerKm;
    private bool m_updateCaches = true;
    private RectangleF m_prevScreenBounds = new RectangleF(0, 0, 0, 0);
    private IReadOnlyList<CartesianPoint> m_primaryScreenPointsCache = new List<CartesianPoint>();
    private IReadOnlyList<CartesianPoint> m_secondaryScreenPointsCache = new List<CartesianPoint>();
    private IReadOnlyList<CartesianPoint> m_referenceScreenPointsCache = new List<CartesianPoint>();
    private readonly ObservableCollection<IConfigurableMarker> m_primaryMarkers = new ObservableCollection<IConfigurableMarker>();
    private readonly ObservableCollection<IConfigurableMarker> m_secondaryMarkers = new ObservableCollection<IConfigurableMarker>();

    /// <summary>
    /// Initializes a new instance of the MultiTrajectoryControl class.
    /// </summary>
    public MultiTrajectoryControl()
    {
        // Both marker collections report changes through one handler, so adding, replacing or
        // removing markers in either collection redraws the surface.
        m_primaryMarkers.CollectionChanged += Markers_CollectionChanged;
        m_secondaryMarkers.CollectionChanged += Markers_CollectionChanged;
    }

    /// <summary>
    /// Initializes a new instance of the MultiTrajectoryControl class with the specified collections of primary and
    /// secondary markers.
    /// </summary>
    /// <param name="primaryMarkers">The observable collection of markers to be displayed as primary trajectory markers.</param>
    /// <param name="secondaryMarkers">The observable collection of markers to be displayed as secondary trajectory markers.</param>
    public MultiTrajectoryControl(
        ObservableCollection<IConfigurableMarker> primaryMarkers,
        ObservableCollection<IConfigurableMarker> secondaryMarkers) : this()
    {
        m_primaryMarkers.CollectionChanged -= Markers_CollectionChanged;
        m_secondaryMarkers.CollectionChanged -= Markers_CollectionChanged;
        m_primaryMarkers = ThrowHelper.ThrowIfNull(primaryMarkers);
        m_secondaryMarkers = ThrowHelper.ThrowIfNull(secondaryMarkers);
        m_primaryMarkers.CollectionChanged += Markers_CollectionChanged;
        m_secondaryMarkers.CollectionChanged += Markers_CollectionChanged;
        SubscribeAndUpdate(m_primaryMarkers);
        SubscribeAndUpdate(m_secondaryMarkers);
    }

    /// <summary>
    /// Releases all resources used by the control and optionally releases the managed resources.
    /// </summary>
    /// <remarks>Unsubscribes from marker collection change notifications to prevent memory leaks and ensure
    /// proper cleanup. Call this method when the control is no longer needed to free unmanaged and managed
    /// resources.</remarks>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (!m_disposed && disposing)
        {
            // The flag is set before unsubscribing, so a second Dispose call does not try to
            // detach the handlers again. The base class is disposed on every call, however.
            m_disposed = true;
            m_primaryMarkers.CollectionChanged -= Markers_CollectionChanged;
            m_secondaryMarkers.CollectionChanged -= Markers_CollectionChanged;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Handles the painting of the primary and secondary track segments on the specified canvas.
    /// </summary>
    /// <param name="e">Provides access to the paint surface, canvas, and device information required for rendering track data.</param>
    protected override void PaintTrack(PaintEventArgs e)
    {
        ThrowHelper.ThrowIfNull(e);

        var canvas = e.Canvas;
        // The device clip bounds serve as the screen bounds for every projection in this paint.
        // They are also compared with the previous paint to detect a resize.
        var bounds = (RectangleF)canvas.GetDeviceClipBounds();
        canvas.Clear(System.Drawing.Color.Transparent);

        // Without a reference segment the canvas is only cleared. Caches, scale and the stored
        // bounds are left untouched.
        if (ReferenceSegment == null)
        {
            return;
        }

        // Must run before the path conversions below, because they read m_origin and m_pxPerKm.
        // Converting first would project points with a stale or missing origin and scale.
        UpdateCanvasData(bounds);

        var referenceSegmentPoints = UpdateAndReturnPathPoints(bounds, ReferenceSegment, ref m_referenceScreenPointsCache);
        var primarySegmentPoints = UpdateAndReturnPathPoints(bounds, PrimarySegment, ref m_primaryScreenPointsCache);
        var secondarySegmentPoints = UpdateAndReturnPathPoints(bounds, SecondarySegment, ref m_secondaryScreenPointsCache);

        if (ShowReferenceSegment)
        {
            // Reference visibility affects only drawing. The reference points still count towards
            // the scale and centre computed above.
            e.Canvas.DrawPath(referenceSegmentPoints, CreateStrokeStyle(ReferenceLineColor, (float)LineWidth, true), gradientBrush: null);
        }

        if (primarySegmentPoints != null)
        {
            e.Canvas.DrawPath(primarySegmentPoints, CreateStrokeStyle(PrimaryLineColor, (float)LineWidth, true), gradientBrush: null);
        }

        if (secondarySegmentPoints != null)
        {
            e.Canvas.DrawPath(secondarySegmentPoints, CreateStrokeStyle(SecondaryLineColor, (float)LineWidth, true), gradientBrush: null);
        }

        var center = GetCenterOfBounds(bounds);

        // An empty marker collection or an empty point list still passes this check. Only a null
        // segment suppresses markers, because its cache is null.
        if (HasMarkersAndPoints(PrimaryMarkers, primarySegmentPoints))
        {
            foreach (IConfigurableMarker marker in PrimaryMarkers!)
            {
                // Markers use the same origin, scale and centre as the paths, so they sit on the
                // drawn tracks. Positions that give no value are skipped rather than drawn.
                var markerPosition = ConvertPointToScreenCoordinates(marker.MarkerPosition, bounds, m_origin, m_pxPerKm, center);

                if (markerPosition.HasValue)
                {
                    marker.DrawMarker(e.Canvas, markerPosition.Value);
                }
            }
        }

        if (HasMarkersAndPoints(SecondaryMarkers, secondarySegmentPoints))
        {
            foreach (IConfigurableMarker marker in SecondaryMarkers!)
            {
                var markerPosition = ConvertPointToScreenCoordinates(marker.MarkerPosition, bounds, m_origin, m_pxPerKm, center);

                if (markerPosition.HasValue)
                {
                    marker.DrawMarker(e.Canvas, markerPosition.Value);
                }
            }
        }

        // The flag is cleared only after all three caches have been rebuilt in this pass. The
        // early return for a missing reference segment skips this, so the flag stays set and the
        // next full paint recomputes everything.
        m_updateCaches = false;
        // Recorded after drawing so the next paint can compare against it. A resize makes the
        // bounds differ, which forces both a new scale and rebuilt caches.
        m_prevScreenBounds = bounds;
    }

    /// <summary>
    /// Determines whether the specified collection of markers and list of points are non-null and can be used together
    /// for display or interaction.
    /// </summary>
    /// <param name="markers">The collection of markers to check.
    /// </param>
    /// <param name="points">The list of points to check.
    /// </param>
    /// <returns>true if both the markers collection and the points list are non-null; otherwise, false.
    /// </returns>
    internal static bool HasMarkersAndPoints(ObservableCollection<IConfigurableMarker>? markers, IReadOnlyList<CartesianPoint>? points)
    {
        // This tests only for null. Empty collections count as present.
        return markers != null && points != null;
    }

    private IReadOnlyList<CartesianPoint>? UpdateAndReturnPathPoints(RectangleF screenBounds, IEnumerable<IGpsPoint> gpsPoints, ref IReadOnlyList<CartesianPoint> screenPointsCache)
    {
        // The cached screen points are reused only while no segment changed, a cache exists and
        // the canvas size is unchanged. Any of these conditions alone triggers a reprojection.
        if (m_updateCaches || screenPointsCache == null || m_prevScreenBounds != screenBounds)
        {
            if (gpsPoints != null)
            {
                screenPointsCache = ConvertSegmentToScreenCoordinates(gpsPoints, screenBounds, m_origin!, m_pxPerKm);
            }
            else
            {
                // A null cache makes the null check above true on the next paint, so a segment
                // that was null is rechecked every paint until one is set.
                screenPointsCache = null!;
            }
        }

        return screenPointsCache;
    }

    private void UpdateCanvasData(RectangleF screenBounds)
    {
        if (ShouldUpdateCanvas(m_updateCaches, m_pxPerKm, m_prevScreenBounds, screenBounds, m_origin))
        {
            List<IGpsPoint> allPoints = [];

            if (ReferenceSegment != null)
            {
                allPoints.AddRange(ReferenceSegment);
            }

            if (PrimarySegment != null)
            {
                allPoints.AddRange(PrimarySegment);
            }

            if (SecondarySegment != null)
            {
                allPoints.AddRange(SecondarySegment);
            }

            // Points from all present segments are pooled, so the scale and centre fit every track
            // at once rather than only the reference route.
            var minMaxCenter = TrackDistanceCalculator.CalculateMinMaxAndCenterPoints(allPoints);
            // The distance between the min and max points spans the pooled area corner to corner.
            // This distance drives the pixels-per-kilometre scale, so every point fits within the
            // bounds.
            var lineDistanceInKm = DistanceCalculator.CalculateDistance(minMaxCenter.minimumPoint, minMaxCenter.maximumPoint);

            // The pooled centre becomes the projection origin, so the tracks are centred on the
            // canvas.
            m_origin = OriginPointFactory(minMaxCenter.centerPoint);
            m_pxPerKm = GetPixelsPerKilometer(lineDistanceInKm, screenBounds);
        }
    }

    /// <summary>
    /// Determines whether the canvas should be updated based on the current and new state parameters.
    /// </summary>
    /// <param name="updateCaches">A value indicating whether cached data should be refreshed regardless of other conditions.</param>
    /// <param name="pxPerKm">The current number of pixels per kilometer used for rendering.</param>
    /// <param name="prevScreenBounds">The previous rectangle representing the canvas's screen bounds.</param>
    /// <param name="screenBounds">The current rectangle representing the canvas's screen bounds.</param>
    /// <param name="origin">The current origin point of the canvas, or null if not set.</param>
    /// <returns>true if any of the provided conditions require updating the canvas; otherwise, false.</returns>
    internal static bool ShouldUpdateCanvas(bool updateCaches, double pxPerKm, RectangleF prevScreenBounds, RectangleF screenBounds, IOriginPoint? origin)
    {
        // A scale of 0 or a null origin means the scale and origin were never computed. Either one
        // forces a recompute even when the flag is clear and the bounds match.
        return updateCaches || pxPerKm == 0 || prevScreenBounds != screenBounds || origin == null;
    }

    /// <summary>
    /// Gets or sets the collection of GPS points that defines the reference route segment displayed in the map.
    /// </summary>
    public IEnumerable<IGpsPoint>? ReferenceSegment
    {
        // Setting any segment marks the caches stale and redraws, which recomputes both scale and
        // origin. Colour, width and visibility changes only redraw, because they do not affect
        // geometry.
        get { return (IEnumerable<IGpsPoint>?)GetValue(ReferenceSegmentProperty); }
        set { SetValue(ReferenceSegmentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the collection of GPS points that define the primary route segment to display on the map.
    /// </summary>
    public IEnumerable<IGpsPoint> PrimarySegment
    {
        get { return (IEnumerable<IGpsPoint>)GetValue(PrimarySegmentProperty); }
        set { SetValue(PrimarySegmentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the collection of GPS points that define the secondary route segment to display or analyze.
    /// </summary>
    public IEnumerable<IGpsPoint>? SecondarySegment
    {
        get { return (IEnumerable<IGpsPoint>?)GetValue(SecondarySegmentProperty); }
        set { SetValue(SecondarySegmentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to render the reference line.
    /// </summary>
    public Microsoft.Maui.Graphics.Color ReferenceLineColor
    {
        get { return (Microsoft.Maui.Graphics.Color)GetValue(ReferenceLineColorProperty); }
        set { SetValue(ReferenceLineColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to render the primary GPS track line.
    /// </summary>
    public Microsoft.Maui.Graphics.Color PrimaryLineColor
    {
        get { return (Microsoft.Maui.Graphics.Color)GetValue(PrimaryLineColorProperty); }
        set { SetValue(PrimaryLineColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the color used to render the secondary GPS line on the map.
    /// </summary>
    public Microsoft.Maui.Graphics.Color SecondaryLineColor
    {
        get { return (Microsoft.Maui.Graphics.Color)GetValue(SecondaryLineColorProperty); }
        set { SetValue(SecondaryLineColorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the width, in logical device-independent pixels, of the GPS points displayed on the map.
    /// </summary>
    public double LineWidth
    {
        get { return (double)GetValue(LineWidthProperty); }
        set { SetValue(LineWidthProperty, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the reference segment is visible.
    /// </summary>
    public bool ShowReferenceSegment
    {
        get { return (bool)GetValue(ShowReferenceSegmentProperty); }
        set { SetValue(ShowReferenceSegmentProperty, value); }
    }

    /// <summary>
    /// Gets the collection of primary markers associated with this object.
    /// </summary>
    public ObservableCollection<IConfigurableMarker> PrimaryMarkers => m_primaryMarkers;

    /// <summary>
    /// Gets the collection of secondary markers associated with the current object.
    /// </summary>
    public ObservableCollection<IConfigurableMarker> SecondaryMarkers => m_secondaryMarkers;

    private void SubscribeAndUpdate(IList newItems)
    {
        if (newItems != null)
        {
            foreach (IConfigurableMarker entry in newItems)
            {
                entry.PropertyChanged += Marker_PropertyChanged;
                // New markers take the control's current binding context. Markers that are already
                // present get updates through OnBindingContextChanged instead.
                entry.BindingContext = BindingContext;
            }
        }
    }

    private void Unsubscribe(IList oldItems)
    {
        if (oldItems != null)
        {
            foreach (IConfigurableMarker entry in oldItems)
            {
                entry.PropertyChanged -= Marker_PropertyChanged;
            }
        }
    }

    internal void Markers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs? e)
    {
        if (e != null)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Replace:
                    // Replace supplies both old and new items, so handlers move from the replaced
                    // markers to their replacements. For Add, OldItems is null, and Unsubscribe
                    // ignores null.
                    Unsubscribe(e.OldItems!);
                    SubscribeAndUpdate(e.NewItems!);
                    InvalidateSurface();
                    break;

                case NotifyCollectionChangedAction.Move:
                    // This action attaches no handlers, detaches none and triggers no redraw.
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Cleared markers carry no old items here; their handlers detach on their next
                    // property change in Marker_PropertyChanged.
                    InvalidateSurface();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    Unsubscribe(e.OldItems!);
                    InvalidateSurface();
                    break;
            }
        }
    }

    /// <summary>
    /// Any property change on a marker redraws the whole surface. The cached path points are not
    /// rebuilt, because the segments did not change.
    /// </summary>
    internal void Marker_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is IConfigurableMarker marker && !m_primaryMarkers.Contains(marker) && !m_secondaryMarkers.Contains(marker))
        {
            marker.PropertyChanged -= Marker_PropertyChanged;
            return;
        }

        InvalidateSurface();
    }

    /// <summary>
    /// Handles changes to the control's binding context and updates associated markers.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();

        // Propagate binding context to both marker collections
        if (m_primaryMarkers != null)
        {
            // Every existing marker receives the new context, matching what SubscribeAndUpdate
            // gives markers added later.
            foreach (var m in m_primaryMarkers)
            {
                m.BindingContext = BindingContext;
            }
        }

        if (m_secondaryMarkers != null)
        {
            foreach (var m in m_secondaryMarkers)
            {
                m.BindingContext = BindingContext;
            }
        }
    }

    /// <summary>
    /// Identifies the ReferenceSegment bindable property, which defines a collection of GPS points representing a
    /// reference trajectory within a multi-segment map display.
    /// </summary>
    public static readonly BindableProperty ReferenceSegmentProperty = BindableProperty.Create(
        nameof(ReferenceSegment),
        typeof(IEnumerable<IGpsPoint>),
        typeof(MultiTrajectoryControl),
        null,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((MultiTrajectoryControl)bindable).m_updateCaches = true;
            ((MultiTrajectoryControl)bindable).InvalidateSurface();
        });

    /// <summary>
    /// Identifies the PrimarySegment bindable property.
    /// </summary>
    public static readonly BindableProperty PrimarySegmentProperty = BindableProperty.Create(
        nameof(PrimarySegment),
        typeof(IEnumerable<IGpsPoint>),
        typeof(MultiTrajectoryControl),
        null,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((MultiTrajectoryControl)bindable).m_updateCaches = true;
            ((MultiTrajectoryControl)bindable).InvalidateSurface();
        });

    /// <summary>
    /// Identifies the SecondarySegment bindable property, which represents an additional route segment to display in
    /// the multi-trajectory control.
    /// </summary>
    public static readonly BindableProperty SecondarySegmentProperty = BindableProperty.Create(
        nameof(SecondarySegment),
        typeof(IEnumerable<IGpsPoint>),
        typeof(MultiTrajectoryControl),
        null,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((MultiTrajectoryControl)bindable).m_updateCaches = true;
            ((MultiTrajectoryControl)bindable).InvalidateSurface();
        });

    /// <summary>
    /// Identifies the ReferenceLineColor bindable property, which specifies the color used for the reference line in
    /// the multi-trajectory control.
    /// </summary>
    public static readonly BindableProperty ReferenceLineColorProperty = BindableProperty.Create(
        nameof(ReferenceLineColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(MultiTrajectoryControl),
        Colors.White,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((MultiTrajectoryControl)bindable).InvalidateSurface();
        });

    /// <summary>
    /// Identifies the PrimaryLineColor bindable property.
    /// </summary>
    public static readonly BindableProperty PrimaryLineColorProperty = BindableProperty.Create(
        nameof(PrimaryLineColor),
        typeof(Microsoft.Maui.Graphics.Color),
        typeof(MultiTrajectoryControl),
        Colors.White,
        BindingMode.TwoWay,
        propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((MultiTrajectoryControl)bindable).InvalidateSurface();
        });

    /// <summary>
    /// Identifies the SecondaryLineColor bindable property, which specifies the color used for the secondary line on
    /// the map.
    /// </summary>
    public static readonly BindableProperty SecondaryLineColorProperty = BindableProperty.Create(
    nameof(SecondaryLineColor),
    typeof(Microsoft.Maui.Graphics.Color),
    typeof(MultiTrajectoryControl),
    Colors.White,
    BindingMode.TwoWay,
    propertyChanged: (bindable, oldValue, newValue) =>
    {
        ((MultiTrajectoryControl)bindable).InvalidateSurface();
    });

    /// <summary>
    /// Identifies the LineWidth bindable property, which specifies the width, in device-independent units, of the GPS
    /// track segments displayed in the multi-trajectory control.
    /// </summary>
    public static readonly BindableProperty LineWidthProperty = BindableProperty.Create(
    nameof(LineWidth),
    typeof(double),
    typeof(MultiTrajectoryControl),
    (double)10,
    BindingMode.TwoWay,
    propertyChanged: (bindable, oldValue, newValue) =>
    {
        ((MultiTrajectoryControl)bindable).InvalidateSurface();
    });

    /// <summary>
    /// Identifies the ShowReferenceSegment bindable property, which determines whether the reference segment is
    /// displayed in the multi-trajectory control.
    /// </summary>
    public static readonly BindableProperty ShowReferenceSegmentProperty = BindableProperty.Create(
    nameof(ShowReferenceSegment),
    typeof(bool),
    typeof(MultiTrajectoryControl),
    false,
    BindingMode.TwoWay,
    propertyChanged: (bindable, oldValue, newValue) =>
    {
        ((MultiTrajectoryControl)bindable).InvalidateSurface();
    });
}
