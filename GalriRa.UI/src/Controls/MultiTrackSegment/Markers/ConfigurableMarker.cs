using System.Diagnostics.CodeAnalysis;

using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;

using Qualefen.Attributes;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using ICanvas = GalriRa.Drawing.ICanvas;
using IStyle = GalriRa.Drawing.IStyle;
using Style = GalriRa.Drawing.Style;

namespace GalriRa.UI.Controls.MultiTrackSegment.Markers
{
    /// <summary>
    /// Base implementation of a configurable <see cref="IConfigurableMarker"/>.
    /// </summary>
    public abstract class ConfigurableMarker : BindableObject, IConfigurableMarker, IHasBindingContext
    {
        #region Fields
        /// <summary>
        /// Bindable properties.
        /// </summary>
        public static readonly BindableProperty MarkerFillColorProperty =
            BindableProperty.Create(nameof(MarkerFillColor), typeof(Color), typeof(ConfigurableMarker), Colors.White, BindingMode.TwoWay,
                                    propertyChanged: static (bindable, _, _) => ((ConfigurableMarker)bindable).UpdateFillStyle());

        /// <summary>
        /// The border style depends on both the colour and the width, so changes to either one
        /// rebuild it.
        /// </summary>
        public static readonly BindableProperty MarkerBorderColorProperty =
            BindableProperty.Create(nameof(MarkerBorderColor), typeof(Color), typeof(ConfigurableMarker), Colors.Black, BindingMode.TwoWay,
                                    propertyChanged: static (bindable, _, _) => ((ConfigurableMarker)bindable).UpdateBorderStyle());

        /// <summary>
        /// Only a size change reaches the virtual hook, so subclasses can drop any geometry they
        /// have cached for the old size.
        /// </summary>
        public static readonly BindableProperty MarkerSizeProperty =
            BindableProperty.Create(nameof(MarkerSize), typeof(double), typeof(ConfigurableMarker), 20.0, BindingMode.TwoWay,
                                    propertyChanged: static (bindable, _, newValue) => ((ConfigurableMarker)bindable).OnMarkerSizeChanged((double)newValue));

        public static readonly BindableProperty MarkerBorderWidthProperty =
            BindableProperty.Create(nameof(MarkerBorderWidth), typeof(float), typeof(ConfigurableMarker), 2.0F, BindingMode.TwoWay,
                                    propertyChanged: static (bindable, _, _) => ((ConfigurableMarker)bindable).UpdateBorderStyle());
        /// <summary>
        /// This property has no change callback; the position is only read when a marker is placed.
        /// </summary>
        public static readonly BindableProperty MarkerPositionProperty =
            BindableProperty.Create(nameof(MarkerPosition), typeof(IGpsPoint), typeof(ConfigurableMarker), null, BindingMode.TwoWay);
        #endregion

        #region Abstract/Virtual
        public abstract void DrawMarker(ICanvas canvas, CartesianPoint markerPosition);

        /// <summary>
        /// Method invoked when the marker size has changed.
        /// </summary>
        /// <param name="newSize">The new marker size.</param>
        public virtual void OnMarkerSizeChanged(double newSize)
        {
        }
        #endregion

        #region Methods/static
        /// <summary>
        /// Creates an <see cref="IStyle"/> object.
        /// </summary>
        /// <param name="fillStyle">The <see cref="FillStyle"/>.</param>
        /// <param name="color">The color.</param>
        /// <param name="strokeWidth">Width of the stroke.</param>
        /// <param name="antiAlias">if set to <c>true</c> [anti alias].</param>
        /// <returns>An initialised <see cref="IStyle"/>.</returns>
        protected static IStyle CreateStrokeStyle(FillStyle fillStyle, [ValidatedNotNull] Color color, float strokeWidth, bool antiAlias = true)
        {
            return new Style
            {
                FillStyle = fillStyle,
                Color = System.Drawing.ColorTranslator.FromHtml(color.ToArgbHex(true)),
                StrokeWidth = strokeWidth,
                AntiAlias = antiAlias
            };
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialises the styles from the property defaults.
        /// </summary>
        protected ConfigurableMarker()
        {
            UpdateFillStyle();
            UpdateBorderStyle();
        }

        /// <summary>
        /// Updates the fill style.
        /// </summary>
        void UpdateFillStyle()
        {
            // The fill style uses width 0 because a fill has no stroke.
            MarkerFillStyle = CreateStrokeStyle(FillStyle.Fill, MarkerFillColor, 0, true);
        }

        /// <summary>
        /// Updates the border style.
        /// </summary>
        void UpdateBorderStyle()
        {
            MarkerBorderStyle = CreateStrokeStyle(FillStyle.Stroke, MarkerBorderColor, MarkerBorderWidth, true);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The color of the circle.
        /// </summary>
        public Color MarkerFillColor
        {
            // The styles are built by the constructor, the change callbacks and the setters. Until a
            // colour or width is set, MarkerFillStyle and MarkerBorderStyle follow the property
            // defaults.
            get => (Color)GetValue(MarkerFillColorProperty);
            set
            {
                SetValue(MarkerFillColorProperty, value);

                // Setting the value through the bindable property already runs the change
                // callback, so calling this again here rebuilds the style a second time; bindings
                // that bypass this setter rely on the callback alone.
                UpdateFillStyle();
            }
        }

        /// <summary>
        /// The border color of the circle.
        /// </summary>
        public Color MarkerBorderColor
        {
            get => (Color)GetValue(MarkerBorderColorProperty);
            set
            {
                SetValue(MarkerBorderColorProperty, value);

                UpdateBorderStyle();
            }
        }

        /// <summary>
        /// Gets or sets the diameter of the circle.
        /// </summary>
        /// <value>
        /// The diameter.
        /// </value>
        public double MarkerSize
        {
            get => (double)GetValue(MarkerSizeProperty);
            set => SetValue(MarkerSizeProperty, value);
        }

        /// <summary>
        /// The border width of the circle.
        /// </summary>
        public float MarkerBorderWidth
        {
            get => (float)GetValue(MarkerBorderWidthProperty);
            set
            {
                SetValue(MarkerBorderWidthProperty, value);

                UpdateBorderStyle();
            }
        }

        /// <summary>
        /// Gets or sets the position of the marker.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        public IGpsPoint? MarkerPosition
        {
            // The cast passes a null value through unchanged, which matches the null default of
            // the property.
            get => (IGpsPoint)GetValue(MarkerPositionProperty);
            set => SetValue(MarkerPositionProperty, value);
        }

        /// <summary>
        /// The fill style.
        /// </summary>
        protected IStyle MarkerFillStyle { get; private set; }
        
        /// <summary>
        /// The border style.
        /// </summary>
        protected IStyle MarkerBorderStyle { get; private set; }

        /// <inheritdoc />
        object? IHasBindingContext.BindingContext
        {
            get => BindingContext;
            set => BindingContext = value;
        }
        #endregion
    }
}
