using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using GalriRa.Drawing;
using GalriRa.UI.Controls.Canvas;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;

using Qualefen.Attributes;
using Qualefen.Extensions;

using Microsoft.Maui.Graphics;

using Color = Microsoft.Maui.Graphics.Color;
using IStyle = GalriRa.Drawing.IStyle;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using Style = GalriRa.Drawing.Style;

namespace GalriRa.UI.Controls.MultiTrackSegment
{
    /// <summary>
    /// Base class for a control that displays a multiple track segments image.
    /// </summary>
    public abstract class TrajectoryControlBase : CanvasView
    {
        #region Fields

        /// <summary>
        /// The conversion factor from meters to kilometers.
        /// </summary>
        const double s_metersToKilometers = 0.001;

        /// <summary>
        /// Indicates whether this instance has already been disposed.
        /// </summary>
        bool m_isDisposed;

        #endregion

        #region Abstract/Virtual

        /// <summary>
        /// Refreshes the track.
        /// </summary>
        /// <param name="e">The <see cref="PaintEventArgs" />.</param>
        protected abstract void PaintTrack(PaintEventArgs e);

        #endregion

        #region Initialisation
        /// <summary>
        /// Initialises a new instance of the <see cref="TrajectoryControlBase" /> class.
        /// </summary>
        [ExcludeFromCodeCoverage] // Not unit tested, optimal testing done by UI
        protected TrajectoryControlBase()
            : this(UIModule.DependencyService.Resolve<IGpsToCartesianPointConverter>(), UIModule.DependencyService.Resolve<OriginPointFactory>(), UIModule.DependencyService.Resolve<ITrackDistanceCalculator>(),
                   UIModule.DependencyService.Resolve<IDistanceCalculator>())
        {
        }

        /// <summary>
        /// This constructor is intended for unit testing purpose only.
        /// </summary>
        internal TrajectoryControlBase(IGpsToCartesianPointConverter gpsToCartesianPointConverter, OriginPointFactory originPointFactory,
                                       ITrackDistanceCalculator trackDistanceCalculator, IDistanceCalculator distanceCalculator)
        {
            // Every dependency is checked here, so the rest of the class can use these properties
            // without null checks; a missing registration fails at construction rather than during
            // a paint.
            GpsToCartesianPointConverter = gpsToCartesianPointConverter.ThrowIfNull(nameof(gpsToCartesianPointConverter));
            OriginPointFactory = originPointFactory.ThrowIfNull(nameof(originPointFactory));
            TrackDistanceCalculator = trackDistanceCalculator.ThrowIfNull(nameof(trackDistanceCalculator));
            DistanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));

            // Painting goes through PaintTrack from this handler; the subscription is removed
            // again in Dispose so the handler does not keep the control reachable.
            Paint += TrackSegment_Paint;
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Called by both managed and unmanaged code to release or reset unmanaged resources.  This version of the
        /// method is virtual and can be overridden.
        /// </summary>
        /// <param name="disposing">Indicate whether managed and unmanaged resources should be released.  If the value
        /// is set to <c>true</c>, both types of resource are released.  If the value is set to <c>false</c>, only
        /// unmanaged resources are released.</param>
        /// <remarks>
        /// <para> When implementing in a derived class, calling the base class method is optional.  However, when
        /// overriding this version of the method to provide additional resource management functionality, it is
        /// important to call this version first.</para>
        /// <para> The method checks a flag that indicates whether this instance has completed the full dispose
        /// operation already.  Having processed the flag, the method invokes a secondary test to see if the method has
        /// been called already - and whether unmanaged resources only should be released (if <paramref name="disposing"/>
        /// is <c>false</c>).  Otherwise, it initiates the dispose operation and sets the flag accordingly.</para>
        /// <para> When <paramref name="disposing"/> is <c>true</c>, the method frees any managed objects it owns.</para>
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            // Only the managed path does any work, and the flag makes a second call a no-op; the
            // base dispose is reached only from inside this block.
            if (!m_isDisposed & disposing)
            {
                m_isDisposed = true;

                // Unsubscribing before the base dispose stops a late Paint from reaching
                // PaintTrack on a control that is being torn down.
                Paint -= TrackSegment_Paint;

                base.Dispose(disposing);
            }
        }
        #endregion

        #region Methods/static
        /// <summary>
        /// Gets the number of pixels for one kilometer.
        /// </summary>
        /// <param name="diameterMeters">The diameter of the track (EDF) in meters.</param>
        /// <param name="localBounds">The local bounds in which to draw the track.</param>
        /// <returns>The number of vertical or horizontal pixels per kilometer, the smallest of the two.</returns>
        protected static double GetPixelsPerKilometer(double diameterMeters, RectangleF localBounds)
        {
            // The scale fits the whole diameter into the shorter side of the bounds. For example,
            // a 2000 m diameter is 2 km, so in 800 x 600 bounds this gives min(400, 300) = 300 px
            // per km. A zero diameter divides by zero and yields infinity.
            double diameterKm = diameterMeters * s_metersToKilometers;
            return Math.Min(localBounds.Width / diameterKm, localBounds.Height / diameterKm);
        }

        /// <summary>
        /// Gets the center point of the rectangle, even if the rectangle location is not (0,0).
        /// </summary>
        /// <param name="screenBounds">The rectangle from which to get the center point.</param>
        /// <returns>The center point of the rectangle.</returns>
        protected static CartesianPoint GetCenterOfBounds(RectangleF screenBounds)
        {
            // Adding Left and Top keeps the centre right for bounds that do not start at (0,0);
            // for example, bounds at (100, 50) sized 200 x 100 give (200, 100).
            return new CartesianPoint(screenBounds.Left + screenBounds.Width / 2, screenBounds.Top + screenBounds.Height / 2);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Converts the specified list of <see cref="IGpsPoint"/> to Cartesian screen coordinates.
        /// </summary>
        /// <param name="gpsPoints">The list of <see cref="IGpsPoint"/>.</param>
        /// <param name="screenBounds">The screen bounds.</param>
        /// <param name="origin">The origin point.</param>
        /// <param name="pxPerKm">The pixels per kilometer.</param>
        /// <returns>A list of screen positions.</returns>
        protected IReadOnlyList<CartesianPoint> ConvertSegmentToScreenCoordinates(IEnumerable<IGpsPoint> gpsPoints, RectangleF screenBounds,
                                                                                  IOriginPoint origin, double pxPerKm)
        {
            gpsPoints.ThrowIfNull(nameof(gpsPoints));

            // The list is presized from the count when it can be found cheaply, so a known-length
            // input needs no regrowth; points outside the bounds are skipped, so the result can be
            // shorter than the input.
            List<CartesianPoint> screenPositions = new(EnumerableExtensions.TryCount(gpsPoints));
            CartesianPoint centerPoint = GetCenterOfBounds(screenBounds);

            foreach (IGpsPoint point in gpsPoints)
            {
                // The centre is computed once outside the loop and passed in, rather than
                // recomputed for every point.
                CartesianPoint? pixelPoint = ConvertPointToScreenCoordinates(point, screenBounds, origin, pxPerKm, centerPoint);
                if (pixelPoint is not null)
                    screenPositions.Add(pixelPoint.Value);
            }

            return screenPositions;
        }

        /// <summary>
        /// Converts the specified <see cref="IGpsPoint"/> to Cartesian screen coordinates.
        /// </summary>
        /// <param name="point">The <see cref="IGpsPoint"/>.</param>
        /// <param name="screenBounds">The screen bounds.</param>
        /// <param name="origin">The origin point.</param>
        /// <param name="pxPerKm">The pixels per kilometer.</param>
        /// <param name="screenCenter">The center of the screen.</param>
        /// <returns>The screen position or <c>null</c> is not in the screen bounds.</returns>
        protected CartesianPoint? ConvertPointToScreenCoordinates(IGpsPoint? point, RectangleF screenBounds, IOriginPoint origin, double pxPerKm,
                                                                  CartesianPoint screenCenter)
        {
            // A null point yields null, so the caller drops it in the same way as an out-of-bounds
            // point.
            if (point is null)
                return default;

            ICartesianPoint2D cartesianPoint = GpsToCartesianPointConverter.Convert2D(point, origin);
            // The Cartesian offset is in metres from the origin; it is scaled to km and then to
            // pixels. For example, 500 m east at 300 px per km lands 150 px right of centre.
            float x = (float)(screenCenter.X + cartesianPoint.X * s_metersToKilometers * pxPerKm);
            // Screen Y grows downward while Cartesian Y grows northward, so the offset is
            // subtracted to keep north at the top.
            float y = (float)(screenCenter.Y - cartesianPoint.Y * s_metersToKilometers * pxPerKm);

            // Points that fall outside the drawing area are dropped rather than clipped.
            if (!screenBounds.Contains(new PointF(x, y)))
                return default;

            return new CartesianPoint(x, y);
        }

        /// <summary>
        /// Creates a style object given a native color
        /// </summary>
        /// <param name="color">Native Maui/XF color.</param>
        /// <param name="strokeWidth">The stroke width.</param>
        /// <param name="antiAlias"><c>true</c> to switch on anti-aliasing.</param>
        /// <returns>Canvas stroke style.</returns>
        protected static IStyle CreateStrokeStyle([ValidatedNotNull] Color color, float strokeWidth, bool antiAlias = true)
        {
            // The MAUI colour is turned into a System.Drawing colour by way of its ARGB hex
            // string, which keeps the alpha channel.
            return new Style
            {
                FillStyle = FillStyle.Stroke,
                Color = System.Drawing.ColorTranslator.FromHtml(color.ToArgbHex(true)),
                StrokeWidth = strokeWidth,
                AntiAlias = antiAlias
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the <see cref="IGpsToCartesianPointConverter" />.
        /// </summary>
        protected IGpsToCartesianPointConverter GpsToCartesianPointConverter { get; }

        /// <summary>
        /// Gets the <see cref="OriginPointFactory" />.
        /// </summary>
        protected OriginPointFactory OriginPointFactory { get; }

        /// <summary>
        /// Gets the <see cref="ITrackDistanceCalculator" />.
        /// </summary>
        protected ITrackDistanceCalculator TrackDistanceCalculator { get; }

        /// <summary>
        /// Gets the <see cref="IDistanceCalculator" />.
        /// </summary>
        protected IDistanceCalculator DistanceCalculator { get; }
        #endregion

        #region Event Handlers/private
        /// <summary>
        /// Handles the <see cref="GalriRa.UI.Controls.Canvas.CanvasView.Paint" /> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs" />.</param>
        internal void TrackSegment_Paint(object? sender, PaintEventArgs e)
        {
            PaintTrack(e);
        }
        #endregion
    }
}
