/*
 * Draws a map-like playback of a test session's trajectory: reference GPS lines, progress markers
 * and optional start and finish lines over a background, inside a circular area that sets the
 * scale. Bound properties feed it. New reference lines go through a notification proxy whose
 * handler rebuilds cumulative distances under a write lock. A new circular area rebuilds the
 * origin the same way. Both set a flag that makes the next paint turn GPS points into screen
 * points. Painting takes the read lock, refreshes that cache when the flag or the clip size
 * changes, then applies pan and zoom and hands everything to the renderer.
 */
using GalriRa.Drawing;
using GalriRa.Geo;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Maps;
using GalriRa.UI.Controls.Canvas;
using Autofac;
using Autofac.Features.OwnedInstances;
using Qualefen.Threading;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using IStyle = GalriRa.Drawing.IStyle;
using Style = GalriRa.Drawing.Style;

namespace GalriRa.UI.Controls
{
    /// <summary>
    /// Displays the trajectory related details of a test session.
    /// </summary>
    public class TrajectoryPlaybackCanvas : GalriRa.UI.Controls.Canvas.CanvasView
    {
        /// <summary>
        /// Proxy implementation of an <see cref="INotifyCollectionChanged"/> that forwards changes of the reference lines.
        /// </summary>
        private readonly CollectionChangeNotificationProxy<IEnumerable<IGpsPoint2D>> m_referenceLinesSourceProxy
            = new CollectionChangeNotificationProxy<IEnumerable<IGpsPoint2D>>();

        /// <summary>
        /// Screen-space points of the reference lines, produced by the renderer in UpdateLineCache;
        /// null until the first rebuild, and painting stops early while it is null or empty.
        /// </summary>
        private IReadOnlyList<CartesianPoint>? m_referenceLinePointsCache;

        // Line positions together with their cumulative distances
        private readonly List<IGpsPoint2D> m_referenceLinesPositions;
        /// <summary>
        /// Parallel to m_referenceLinesPositions, one entry per point: the first point gets 0 and
        /// each later one adds the distance from its predecessor. For points A, B, C with legs of
        /// 120 and 80, the entries are 0, 120 and 200.
        /// </summary>
        private readonly List<double> m_referenceLinesDistances;
        #region Dependencies

        /// <summary>
        /// Guards the origin, the distance and position tables and the line flag. The collection
        /// handler and the circular area handler take it for writing; painting takes it for
        /// reading. Owned lets Dispose release it.
        /// </summary>
        private readonly Owned<IReaderWriterLockSlim> m_readWriteLock;

        #endregion Dependencies

        #region Private Fields

        /// <summary>
        /// Start and finish line geometry, rebuilt with the point cache and passed to the renderer
        /// only when DrawStartLine or DrawFinishLine is true.
        /// </summary>
        private Collection<CartesianPoint>? m_startLine;
        private Collection<CartesianPoint>? m_finishLine;
        /// <summary>
        /// Projection origin built from the circular area's centre; while null, painting clears the
        /// background and draws nothing else.
        /// </summary>
        private IOriginPoint? m_origin;

        /// <summary>
        /// Set by a changed clip size, new reference lines or a new circular area; the next paint
        /// consumes it by rebuilding the cached geometry.
        /// </summary>
        private bool m_updateLines;
        private bool m_isDisposed;

        /// <summary>
        /// All three widths are 10, so default, primary and reference strokes currently differ only
        /// by colour.
        /// </summary>
        private const float s_defaultLineWidth = 10.0F;
        private const float s_primaryLineWidth = 10.0F;
        private const float s_referenceLineWidth = 10.0F;

        #endregion Private Fields

        #region Controls

        /// <summary>
        /// Invoked as a delegate with a GPS point to produce the origin.
        /// </summary>
        private readonly OriginPointFactory m_originPointFactory;
        private readonly IDistanceCalculator m_distanceCalculator;
        private readonly ITrajectoryPlaybackRenderer m_trajectoryPlaybackRenderer;

        #endregion Controls

        #region Graphics

        /// <summary>
        /// Clip bounds of the previous paint; a resize shows up as a mismatch and forces a cache
        /// rebuild because pixels-per-kilometre depends on the bounds.
        /// </summary>
        private RectangleF m_lastDrawnScreenBounds;

        #endregion Graphics

        #region Gestures

        private readonly PanGestureRecognizer m_panGestureRecognizer;
        /// <summary>
        /// XOffset and YOffset captured when a pan starts, so each running update applies the
        /// gesture's total movement to them.
        /// </summary>
        private double m_initialOffsetX;
        private double m_initialOffsetY;

        #endregion Gestures

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TrajectoryPlaybackCanvas"/> class.
        /// </summary>
        public TrajectoryPlaybackCanvas()
        {
            // Services come from the static container rather than constructor injection, since the
            // control is built with a parameterless constructor.
            m_originPointFactory = UIModule.DependencyService.Resolve<OriginPointFactory>();
            m_distanceCalculator = UIModule.DependencyService.Resolve<IDistanceCalculator>();
            m_trajectoryPlaybackRenderer = UIModule.DependencyService.Resolve<ITrajectoryPlaybackRenderer>();
            m_readWriteLock = UIModule.DependencyService.Resolve<Owned<IReaderWriterLockSlim>>();

            // Styles are built from the colour properties' current values, their defaults at this
            // point; the colour callbacks rebuild them when colours change.
            m_trajectoryPlaybackRenderer.DefaultLineStyle = CreateStrokeStyle(DefaultLineColor, s_defaultLineWidth);
            m_trajectoryPlaybackRenderer.PrimaryLineStyle = CreateStrokeStyle(PrimaryColor, s_primaryLineWidth);
            m_trajectoryPlaybackRenderer.PrimaryFillStyle = CreateFillStyle(PrimaryColor);
            m_trajectoryPlaybackRenderer.ReferenceLineStyle = CreateStrokeStyle(ReferenceColor, s_referenceLineWidth);
            m_trajectoryPlaybackRenderer.ReferenceFillStyle = CreateFillStyle(ReferenceColor);
            m_referenceLinesDistances = new();
            m_referenceLinesPositions = new();
            m_origin = null;
            // Empty bounds never equal real clip bounds, so the first paint always rebuilds the
            // cache.
            m_lastDrawnScreenBounds = RectangleF.Empty;

            // Hook up the painting callback.
            Paint += TrajectoryPlayback_Paint;

            //Invalidate the surface whenever the lines change.
            m_referenceLinesSourceProxy.CollectionChanged += ReferenceLinesSourceProxy_CollectionChanged;

            // Pan changes XOffset and YOffset, whose property callbacks redraw the surface.
            m_panGestureRecognizer = new PanGestureRecognizer();
            m_panGestureRecognizer.PanUpdated += PanGestureRecogniser_PanUpdated;
            GestureRecognizers.Add(m_panGestureRecognizer);
        }

        #endregion Constructors

        /// <summary>
        /// Guarded by m_isDisposed so a second call does not dispose the proxy or the lock again.
        /// The base Dispose is still called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                m_referenceLinesSourceProxy.Dispose();
                m_readWriteLock.Dispose();
                Paint -= TrajectoryPlayback_Paint;
                m_panGestureRecognizer.PanUpdated -= PanGestureRecogniser_PanUpdated;
            }

            base.Dispose(disposing);
        }

        #region Dependency Properties

        #region Zoom Properties

        /// <summary>
        /// Values outside 0.1 to 10 are clamped by coerceValue, so 25 becomes 10. Any change
        /// redraws.
        /// </summary>
        public static readonly BindableProperty ZoomScaleProperty = BindableProperty.Create
            (
                nameof(ZoomScale),
                typeof(float),
                typeof(CanvasView),
                1.0F,
                BindingMode.OneWay,
                propertyChanged: (o, _, newValue) => ((GalriRa.UI.Controls.Canvas.CanvasView)o).InvalidateSurface(),
                coerceValue: (o, value) => float.Clamp((float)value, 0.10F, 10.0F)
            );

        public float ZoomScale { get => (float)GetValue(ZoomScaleProperty); set => SetValue(ZoomScaleProperty, value); }

        #endregion Zoom Properties

        #region Translation Properties

        /// <summary>
        /// Offset is a fraction of the view size, not pixels: ApplyTranslation multiplies it by the
        /// clip width, so 0.25 on a 400-wide clip shifts drawing 100 units.
        /// </summary>
        public static readonly BindableProperty XOffsetProperty = BindableProperty.Create
            (
                nameof(XOffset),
                typeof(float),
                typeof(GalriRa.UI.Controls.Canvas.CanvasView),
                0F,
                BindingMode.OneWay,
                propertyChanged: (o, _, newValue) => ((GalriRa.UI.Controls.Canvas.CanvasView)o).InvalidateSurface()
            );

        public float XOffset { get => (float)GetValue(XOffsetProperty); set => SetValue(XOffsetProperty, value); }

        public static readonly BindableProperty YOffsetProperty = BindableProperty.Create
            (
                nameof(YOffset),
                typeof(float),
                typeof(GalriRa.UI.Controls.Canvas.CanvasView),
                0F,
                BindingMode.OneWay,
                propertyChanged: (o, _, newValue) => ((GalriRa.UI.Controls.Canvas.CanvasView)o).InvalidateSurface()
            );

        public float YOffset { get => (float)GetValue(YOffsetProperty); set => SetValue(YOffsetProperty, value); }

        #endregion Translation Properties

        #region Trajectory Properties

        public static readonly BindableProperty ReferenceTrajectoryLinesProperty = BindableProperty.Create
            (
                nameof(ReferenceTrajectoryLines),
                typeof(IEnumerable<IEnumerable<IGpsPoint2D>>),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneWay,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue) =>
                {
                    // Only a real sequence of lines reaches the proxy. A null value leaves the
                    // proxy, and so the distance and position tables, as they were.
                    if (newValue is IEnumerable<IEnumerable<IGpsPoint2D>> reference)
                    {
                        ((TrajectoryPlaybackCanvas)bindable).UpdateReferenceTrajectoryLines(reference);
                    }
                },
                coerceValue: (BindableObject bindable, object? value) =>
                {
                    // Coercion copies the input into an array of arrays with null points removed,
                    // so later enumerations see a fixed snapshot.
                    if (value is not IEnumerable<IEnumerable<IGpsPoint2D>> inputCollection)
                    {
                        return null;
                    }

                    // Count and then ElementAt for each index enumerate the outer source again
                    // each time, so a lazy source is evaluated several times here.
                    var totalCount = inputCollection.Count();
                    var result = new IEnumerable<IGpsPoint2D>[totalCount];
                    for (var i = 0; i < totalCount; i++)
                    {
                        var innerArray = inputCollection
                            .ElementAt(i)
                            .Where(l => l != null)
                            .ToArray();
                        result[i] = innerArray;
                    }

                    return result;
                }
            );

        public IEnumerable<IEnumerable<IGpsPoint2D>>? ReferenceTrajectoryLines
        {
            get => (IEnumerable<IEnumerable<IGpsPoint2D>>?)GetValue(ReferenceTrajectoryLinesProperty);
            set => SetValue(ReferenceTrajectoryLinesProperty, value);
        }

        /// <summary>
        /// Progress values only trigger a redraw; the renderer receives them unchanged, and null is
        /// passed through as is.
        /// </summary>
        public static readonly BindableProperty ReferenceTrajectoryProgressProperty = BindableProperty.Create
            (
                nameof(ReferenceTrajectoryProgress),
                typeof(double?),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneWay,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue)
                    => ((TrajectoryPlaybackCanvas)bindable).UpdateReferenceTrajectoryProgress()
            );

        public double? ReferenceTrajectoryProgress
        {
            get => (double?)GetValue(ReferenceTrajectoryProgressProperty);
            set => SetValue(ReferenceTrajectoryProgressProperty, value);
        }

        public static readonly BindableProperty PrimaryTrajectoryProgressProperty = BindableProperty.Create
            (
                nameof(PrimaryTrajectoryProgress),
                typeof(double?),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneWay,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue) =>
                    ((TrajectoryPlaybackCanvas)bindable).UpdatePrimaryTrajectoryProgress()
            );

        public double? PrimaryTrajectoryProgress
        {
            get => (double?)GetValue(PrimaryTrajectoryProgressProperty);
            set => SetValue(PrimaryTrajectoryProgressProperty, value);
        }

        public static CircularArea? DefaultCircularArea { get; set; }

        /// <summary>
        /// A new value, including null, goes to UpdateCircularArea, which rebuilds the origin and
        /// forces the cached geometry to be regenerated.
        /// </summary>
        public static readonly BindableProperty CircularAreaProperty = BindableProperty.Create
            (
                nameof(CircularArea),
                typeof(CircularArea),
                typeof(TrajectoryPlaybackCanvas),
                DefaultCircularArea,
                BindingMode.OneWay,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue) =>
                {
                    if (newValue is CircularArea circularArea)
                    {
                        ((TrajectoryPlaybackCanvas)bindable).UpdateCircularArea(circularArea);
                    }
                    else
                    {
                        ((TrajectoryPlaybackCanvas)bindable).UpdateCircularArea(null);
                    }
                }
            );

        public CircularArea? CircularArea
        {
            get => (CircularArea?)GetValue(CircularAreaProperty);
            set => SetValue(CircularAreaProperty, value);
        }

        /// <summary>
        /// OneTime binding: the background is read on each paint but is only bound once. An empty
        /// colour falls back to black in the callback.
        /// </summary>
        public static readonly BindableProperty TrajectoryBackgroundColorProperty = BindableProperty.Create
            (
                nameof(TrajectoryBackgroundColor),
                typeof(Color),
                typeof(TrajectoryPlaybackCanvas),
                Color.Black,
                BindingMode.OneTime,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue)
                    => ((TrajectoryPlaybackCanvas)bindable).UpdateTrajectoryBackgroundColor((Color)newValue!)
            );

        public Color TrajectoryBackgroundColor
        {
            get => (Color)GetValue(TrajectoryBackgroundColorProperty);
            set => SetValue(TrajectoryBackgroundColorProperty, value);
        }

        /// <summary>
        /// Besides its own value, a change rebuilds the renderer's primary stroke and fill styles.
        /// An empty colour falls back to the default.
        /// </summary>
        public static readonly BindableProperty PrimaryColorProperty = BindableProperty.Create
            (
                nameof(PrimaryColor),
                typeof(Color),
                typeof(TrajectoryPlaybackCanvas),
                Color.OrangeRed,
                BindingMode.OneTime,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue)
                    => ((TrajectoryPlaybackCanvas)bindable).UpdatePrimaryColor((Color)newValue!)
            );

        public Color PrimaryColor
        {
            get => (Color)GetValue(PrimaryColorProperty);
            set => SetValue(PrimaryColorProperty, value);
        }

        public static readonly BindableProperty ReferenceColorProperty = BindableProperty.Create
            (
                nameof(ReferenceColor),
                typeof(Color),
                typeof(TrajectoryPlaybackCanvas),
                Color.Red,
                BindingMode.OneTime,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue)
                    => ((TrajectoryPlaybackCanvas)bindable).UpdateReferenceColor((Color)newValue!)
            );

        public Color ReferenceColor
        {
            get => (Color)GetValue(ReferenceColorProperty);
            set => SetValue(ReferenceColorProperty, value);
        }

        public static readonly BindableProperty DefaultLineColorProperty = BindableProperty.Create
            (
                nameof(DefaultLineColor),
                typeof(Color),
                typeof(TrajectoryPlaybackCanvas),
                Color.White,
                BindingMode.OneTime,
                propertyChanged: (BindableObject bindable, object? oldValue, object? newValue)
                    => ((TrajectoryPlaybackCanvas)bindable).UpdateDefaultLineColor((Color)newValue!)
            );

        public Color DefaultLineColor
        {
            get => (Color)GetValue(DefaultLineColorProperty);
            set => SetValue(DefaultLineColorProperty, value);
        }

        /// <summary>
        /// Gradient colours and positions for markers are not used here except to pass them to the
        /// renderer on each paint.
        /// </summary>
        public static readonly BindableProperty ReferenceMarkerGradientColorsProperty
            = BindableProperty.Create
            (
                nameof(ReferenceMarkerGradientColors),
                typeof(IReadOnlyList<Color>),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneTime
            );
        public IReadOnlyList<Color>? ReferenceMarkerGradientColors
        {
            get => (IReadOnlyList<Color>?)GetValue(ReferenceMarkerGradientColorsProperty);
            set => SetValue(ReferenceMarkerGradientColorsProperty, value);
        }

        public static readonly BindableProperty PrimaryMarkerGradientPositionsProperty
            = BindableProperty.Create
            (
                nameof(PrimaryMarkerGradientPositions),
                typeof(IReadOnlyList<float>),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneTime
            );

        public static readonly BindableProperty PrimaryMarkerGradientColorsProperty
            = BindableProperty.Create
            (
                nameof(PrimaryMarkerGradientColors),
                typeof(IReadOnlyList<Color>),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneTime
            );

        public IReadOnlyList<Color>? PrimaryMarkerGradientColors
        {
            get => (IReadOnlyList<Color>?)GetValue(PrimaryMarkerGradientColorsProperty);
            set => SetValue(PrimaryMarkerGradientColorsProperty, value);
        }

        public IReadOnlyList<float>? PrimaryMarkerGradientPositions
        {
            get => (IReadOnlyList<float>?)GetValue(PrimaryMarkerGradientPositionsProperty);
            set => SetValue(PrimaryMarkerGradientPositionsProperty, value);
        }

        public static readonly BindableProperty ReferenceMarkerGradientPositionsProperty
            = BindableProperty.Create
            (
                nameof(ReferenceMarkerGradientPositions),
                typeof(IReadOnlyList<float>),
                typeof(TrajectoryPlaybackCanvas),
                null,
                BindingMode.OneTime
            );

        public IReadOnlyList<float>? ReferenceMarkerGradientPositions
        {
            get => (IReadOnlyList<float>?)GetValue(ReferenceMarkerGradientPositionsProperty);
            set => SetValue(ReferenceMarkerGradientPositionsProperty, value);
        }

        /// <summary>
        /// When false, the renderer receives null for the start line even if it was generated.
        /// </summary>
        public static readonly BindableProperty DrawStartLineProperty = BindableProperty.Create
            (
                nameof(DrawStartLine),
                typeof(bool),
                typeof(TrajectoryPlaybackCanvas),
                false,
                BindingMode.OneTime
            );

        /// <summary>
        /// Gets or sets a value indicating whether to display the track start line.
        /// </summary>
        public bool DrawStartLine
        {
            get => (bool)GetValue(DrawStartLineProperty);
            set => SetValue(DrawStartLineProperty, value);
        }

        public static readonly BindableProperty DrawFinishLineProperty = BindableProperty.Create
            (
                nameof(DrawFinishLine),
                typeof(bool),
                typeof(TrajectoryPlaybackCanvas),
                false,
                BindingMode.OneTime
            );

        /// <summary>
        /// Gets or sets a value indicating whether to display the track finish line.
        /// </summary>
        public bool DrawFinishLine
        {
            get => (bool)GetValue(DrawFinishLineProperty);
            set => SetValue(DrawFinishLineProperty, value);
        }

        #endregion Trajectory Properties
        #endregion Dependency Properties

        /// <summary>
        /// Raised whenever the surface is rendered.
        /// </summary>
        internal void TrajectoryPlayback_Paint(object? sender, PaintEventArgs e)
        {
            // The device clip bounds are the screen area for this pass; they drive the size check,
            // the projection and the renderer.
            var canvas = e.Canvas;
            var screenBounds = (RectangleF)canvas.GetDeviceClipBounds();

            if (!m_lastDrawnScreenBounds.Equals(screenBounds))
            {
                m_updateLines = true;
                m_lastDrawnScreenBounds = screenBounds;
            }

            // Clearing happens before the lock and the origin check, so without an area the view
            // shows the plain background.
            canvas.Clear(TrajectoryBackgroundColor);

            // The read lock keeps the handlers from replacing the origin or the tables while they
            // are used below, including during the cache rebuild.
            using var locker = m_readWriteLock.Value.EnterRead();
            if (m_origin is null)
            {
                return;
            }
            if (m_updateLines)
            {
                UpdateLineCache(screenBounds);
                m_updateLines = false;
            }

            // Centre of the unscaled screen bounds, used by the renderer together with the cached
            // points.
            var localCenter = GetCenterOfBounds(screenBounds);

            if (m_referenceLinePointsCache == null || m_referenceLinePointsCache.Count <= 0)
            {
                return;
            }

            // Bound values are read once into locals so the renderer gets one consistent set for
            // this frame.
            var referenceTrajectoryProgress = ReferenceTrajectoryProgress;
            var primaryTrajectoryProgress = PrimaryTrajectoryProgress;
            var referenceTrajectoryLines = m_referenceLinePointsCache;

            //Apply the current X/Y coordinate translations
            ApplyTranslation(e.Canvas);
            // Translation is applied first, so the zoom's pivot is the clip centre as seen after
            // the shift; zooming then keeps the panned view centred.
            ApplyZoomScale(e.Canvas);

            m_trajectoryPlaybackRenderer.Draw(
                e.Canvas,
                referenceTrajectoryProgress,
                primaryTrajectoryProgress,
                referenceTrajectoryLines!,
                screenBounds,
                localCenter,
                m_origin,
                m_referenceLinesDistances,
                m_referenceLinesPositions,
                ReferenceMarkerGradientColors,
                ReferenceMarkerGradientPositions,
                PrimaryMarkerGradientColors,
                PrimaryMarkerGradientPositions,
                DrawStartLine ? m_startLine : null,
                DrawFinishLine ? m_finishLine : null);
        }

        /// <summary>
        /// Rebuilds all screen-space geometry from the GPS lines. It needs m_origin set, which the
        /// caller checks, and a CircularArea with a radius for the scale. With no lines it returns
        /// and keeps the old cache.
        /// </summary>
        private void UpdateLineCache(RectangleF screenBounds)
        {
            if (ReferenceTrajectoryLines is null)
            {
                return;
            }

            // The scale is set on the renderer first because point generation below uses it.
            m_trajectoryPlaybackRenderer.PxPerKm = GetPixelsPerKilometer(screenBounds);
            var localCenter = GetCenterOfBounds(screenBounds);
            m_referenceLinePointsCache = m_trajectoryPlaybackRenderer!.GenerateCartesianPoints
                (
                    ReferenceTrajectoryLines,
                    m_origin!,
                    screenBounds,
                    localCenter
                );

            // Start and finish geometry use the same call with the same distance argument 30; the
            // last argument, true or false, picks the start line or the finish line.
            m_startLine = m_trajectoryPlaybackRenderer!.GenerateStartFinishLine
                (
                    ReferenceTrajectoryLines,
                    30D,
                    m_origin!,
                    screenBounds,
                    localCenter,
                    true
                );

            m_finishLine = m_trajectoryPlaybackRenderer!.GenerateStartFinishLine
                (
                    ReferenceTrajectoryLines,
                    30D,
                    m_origin!,
                    screenBounds,
                    localCenter,
                    false
                );
        }

        #region Private Implementation

        /// <summary>
        /// Stroke style with anti-aliasing on by default; used for line styles whenever a colour
        /// changes.
        /// </summary>
        private static IStyle CreateStrokeStyle(Color color, float strokeWidth, bool antiAlias = true)
        {
            IStyle style = new Style
            {
                FillStyle = FillStyle.Stroke,
                Color = color,
                StrokeWidth = strokeWidth,
                AntiAlias = antiAlias,
            };

            return style;
        }

        private static IStyle CreateFillStyle(Color color, bool antiAlias = true)
        {
            IStyle style = new Style
            {
                FillStyle = FillStyle.Fill,
                Color = color,
                AntiAlias = antiAlias,
            };

            return style;
        }

        /// <summary>
        /// Fits the area's diameter into the smaller side. Radius 5 km on an 800 by 600 bound gives
        /// a diameter of 10, min(80, 60) = 60 pixels per kilometre, so the whole circle stays
        /// visible.
        /// </summary>
        private double GetPixelsPerKilometer(RectangleF localBounds)
        {
            var desiredAreaDiameter = CircularArea!.Radius!.Kilometers * 2;
            return Math.Min(
                localBounds.Width / desiredAreaDiameter,
                localBounds.Height / desiredAreaDiameter);
        }

        /// <summary>
        /// Uses local clip bounds, which already reflect earlier transforms on the canvas, unlike
        /// the device bounds used elsewhere.
        /// </summary>
        private static CartesianPoint GetCanvasClipCenter(ICanvas canvas)
        {
            var clip = canvas.GetLocalClipBounds();
            return GetCenterOfBounds(clip);
        }

        private static CartesianPoint GetCenterOfBounds(RectangleF screenBounds)
        {
            // Centre is offset by Left and Top, so bounds that do not start at zero still give the
            // true middle.
            CartesianPoint localCenter = new(screenBounds.Left + (screenBounds.Width / 2), screenBounds.Top + (screenBounds.Height / 2));
            return localCenter;
        }

        #endregion Private Implementation

        #region Handlers

        private void ApplyZoomScale(ICanvas canvas)
        {
            var defaultClipCenter = GetCanvasClipCenter(canvas);
            var clipCenter = new PointF(defaultClipCenter.X, defaultClipCenter.Y);
            // Same factor on both axes keeps the drawing's proportions.
            canvas.Scale(clipCenter, ZoomScale, ZoomScale);
        }

        /// <summary>
        /// Offsets are multiplied by the clip size at draw time, so a pan keeps the same relative
        /// position when the view is resized.
        /// </summary>
        private void ApplyTranslation(ICanvas canvas)
            => canvas.Translate(
                XOffset * canvas.GetLocalClipBounds().Width,
                YOffset * canvas.GetLocalClipBounds().Height);

        /// <summary>
        /// The proxy forwards this sequence's changes to
        /// ReferenceLinesSourceProxy_CollectionChanged, which rebuilds the distance tables.
        /// </summary>
        private void UpdateReferenceTrajectoryLines(IEnumerable<IEnumerable<IGpsPoint2D>> reference)
        {
            // Update the reference area.
            m_referenceLinesSourceProxy.Collection = reference;
        }


        /// <summary>
        /// Only Started and Running are handled; Completed and Canceled leave the offsets where the
        /// last update put them.
        /// </summary>
        internal void PanGestureRecogniser_PanUpdated(object? sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    m_initialOffsetX = XOffset;
                    m_initialOffsetY = YOffset;
                    break;

                case GestureStatus.Running:
                    // Drag distance becomes a fraction of the view, divided by zoom so content
                    // tracks the finger. Dragging 100 on a 400-wide view at zoom 2 adds 100 / 400
                    // / 2 = 0.125 to the starting offset.
                    XOffset = (float)(m_initialOffsetX + ((e.TotalX / base.Width * 1D) / ZoomScale));
                    YOffset = (float)(m_initialOffsetY + ((e.TotalY / base.Height * 1D) / ZoomScale));
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the distance and position tables under the write lock so a paint never sees
        /// them half-filled. The redraw is requested after the lock is released.
        /// </summary>
        private void ReferenceLinesSourceProxy_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            using (m_readWriteLock.Value.EnterWrite())
            {
                var inputCollection = m_referenceLinesSourceProxy.Collection;

                // Both lists are cleared together and filled together, keeping one distance per
                // stored position.
                m_referenceLinesDistances.Clear();
                m_referenceLinesPositions.Clear();

                if (inputCollection != null)
                {
                    // previousPoint is not reset between lines, so the first point of each later
                    // line adds the gap from the previous line's last point, and the distance
                    // keeps rising across all lines.
                    IGpsPoint2D? previousPoint = null;

                    foreach (var array in inputCollection)
                    {
                        foreach (var current in array)
                        {
                            if (previousPoint == null)
                            {
                                m_referenceLinesDistances.Add(0);
                            }
                            else
                            {
                                // The renderer converts both 2D points before measuring. The
                                // running total comes from the last entry; LastOrDefault cannot be
                                // empty here because the first point adds 0.
                                var distance = m_distanceCalculator.CalculateDistance(
                                    m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(previousPoint),
                                    m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(current)
                                ) + m_referenceLinesDistances.LastOrDefault();
                                m_referenceLinesDistances.Add(distance);
                            }

                            // Store the position of this line
                            m_referenceLinesPositions.Add(current);
                            previousPoint = current;
                        }
                    }

                    // Set only when a collection exists; a null collection just empties the tables
                    // without forcing a cache rebuild.
                    m_updateLines = true;
                }
            }

            InvalidateSurface();
        }

        /// <summary>
        /// Progress changes need no recomputation; the next paint reads the new values directly.
        /// </summary>
        private void UpdateReferenceTrajectoryProgress() => InvalidateSurface();
        private void UpdatePrimaryTrajectoryProgress() => InvalidateSurface();

        private void UpdateCircularArea(CircularArea? newValue)
        {
            using (m_readWriteLock.Value.EnterWrite())
            {
                // An area lacking either centre or radius clears the origin, which makes painting
                // show only the background.
                if (newValue?.Center is null || newValue?.Radius is null)
                {
                    m_origin = null;
                }
                else
                {
                    var startPoint = m_trajectoryPlaybackRenderer.GpsPoint2DToGpsPoint(newValue.Center);
                    // The origin is derived from the area centre converted through the renderer,
                    // so the projection is centred on the circle.
                    m_origin = m_originPointFactory(startPoint);
                }

                // Set in both branches so the scale and points are recomputed on the next paint
                // with a valid origin.
                m_updateLines = true;
            }

            InvalidateSurface();
        }

        #region BindableProperty Callbacks

        /// <summary>
        /// An empty colour is replaced by the property's default, black, by setting the property
        /// again, which re-enters this callback with a non-empty value.
        /// </summary>
        private void UpdateTrajectoryBackgroundColor(Color color)
        {
            if (color.IsEmpty)
            {
                TrajectoryBackgroundColor = (Color)TrajectoryBackgroundColorProperty.DefaultValue;
                return;
            }

            TrajectoryBackgroundColor = color;
        }

        private void UpdatePrimaryColor(Color color)
        {
            if (color.IsEmpty)
            {
                PrimaryColor = (Color)PrimaryColorProperty.DefaultValue;
            }
            else
            {
                PrimaryColor = color;
            }

            // The styles are rebuilt after the property is settled, so they use the replacement
            // colour when an empty one was given.
            m_trajectoryPlaybackRenderer.PrimaryLineStyle = CreateStrokeStyle(PrimaryColor, s_primaryLineWidth);
            m_trajectoryPlaybackRenderer.PrimaryFillStyle = CreateFillStyle(PrimaryColor);
        }

        private void UpdateReferenceColor(Color color)
        {
            if (color.IsEmpty)
            {
                ReferenceColor = (Color)ReferenceColorProperty.DefaultValue;
            }
            else
            {
                ReferenceColor = color;
            }

            // Reference stroke and fill are replaced together so markers and lines share the
            // colour.
            m_trajectoryPlaybackRenderer.ReferenceLineStyle = CreateStrokeStyle(ReferenceColor, s_referenceLineWidth);
            m_trajectoryPlaybackRenderer.ReferenceFillStyle = CreateFillStyle(ReferenceColor);
        }

        private void UpdateDefaultLineColor(Color color)
        {
            if (color.IsEmpty)
            {
                DefaultLineColor = (Color)DefaultLineColorProperty.DefaultValue;
            }
            else
            {
                DefaultLineColor = color;
            }

            // Only a stroke style exists for default lines; there is no default fill.
            m_trajectoryPlaybackRenderer.DefaultLineStyle = CreateStrokeStyle(DefaultLineColor, s_defaultLineWidth);
        }

        #endregion BindableProperty Callbacks
        #endregion Handlers
    }
}
