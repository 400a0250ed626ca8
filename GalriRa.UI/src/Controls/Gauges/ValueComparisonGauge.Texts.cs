/*
 * Derives read-only display values for the gauge's templates and holds the colour and brush
 * properties those templates use. OnPropertyChanged recomputes the current-value text when the
 * value, its format or the default string changes. It recomputes the delta text when the delta,
 * its format or the default string changes. It recomputes the delta clip when the current value,
 * the reference value or the size changes. The derived properties are set only through their
 * private keys, so bindings can read them but not write them.
 */
using System.Globalization;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Gauges
{
    /// <summary>
    /// The texts, clip and colours the gauge's templates (ValueComparisonGaugeStylesDictionary) bind to.
    /// </summary>
    public partial class ValueComparisonGauge
    {
        /// <summary>
        /// Holding this private key is what allows SetValue on the read-only property.
        /// </summary>
        private static readonly BindablePropertyKey CurrentValueTextPropertyKey =
            BindableProperty.CreateReadOnly(nameof(CurrentValueText), typeof(string), typeof(ValueComparisonGauge), null);

        public static readonly BindableProperty CurrentValueTextProperty = CurrentValueTextPropertyKey.BindableProperty;

        private static readonly BindablePropertyKey OutsideDeltaTextPropertyKey =
            BindableProperty.CreateReadOnly(nameof(OutsideDeltaText), typeof(string), typeof(ValueComparisonGauge), null);

        public static readonly BindableProperty OutsideDeltaTextProperty = OutsideDeltaTextPropertyKey.BindableProperty;

        /// <summary>
        /// The default is an empty strip, zero wide and 100 high, until the first recompute.
        /// </summary>
        private static readonly BindablePropertyKey DeltaClippingPropertyKey =
            BindableProperty.CreateReadOnly(nameof(DeltaClipping), typeof(Rect), typeof(ValueComparisonGauge), new Rect(0, 0, 0, 100));

        public static readonly BindableProperty DeltaClippingProperty = DeltaClippingPropertyKey.BindableProperty;

        /// <summary>
        /// Plain styling properties with no logic here; changing a default changes the gauge
        /// wherever nothing else sets the property.
        /// </summary>
        public static readonly BindableProperty OutsideBrushProperty =
            BindableProperty.Create(nameof(OutsideBrush), typeof(Brush), typeof(ValueComparisonGauge), new SolidColorBrush(Colors.White));

        public static readonly BindableProperty OutsideColorProperty =
            BindableProperty.Create(nameof(OutsideColor), typeof(Color), typeof(ValueComparisonGauge), Color.FromArgb("#233E6F"));

        public static readonly BindableProperty LeftInsideBrushProperty =
            BindableProperty.Create(nameof(LeftInsideBrush), typeof(Brush), typeof(ValueComparisonGauge), new SolidColorBrush(Colors.Green));

        public static readonly BindableProperty RightInsideBrushProperty =
            BindableProperty.Create(nameof(RightInsideBrush), typeof(Brush), typeof(ValueComparisonGauge), new SolidColorBrush(Colors.White));

        public static readonly BindableProperty LeftInsideColorProperty =
            BindableProperty.Create(nameof(LeftInsideColor), typeof(Color), typeof(ValueComparisonGauge), Colors.Green);

        public static readonly BindableProperty RightInsideColorProperty =
            BindableProperty.Create(nameof(RightInsideColor), typeof(Color), typeof(ValueComparisonGauge), Colors.White);

        public static readonly BindableProperty ForegroundColorProperty =
            BindableProperty.Create(nameof(ForegroundColor), typeof(Color), typeof(ValueComparisonGauge), Colors.White);

        /// <summary>
        /// The current value as text, formatted like <see cref="ValueGauge.CurrentValue"/>.
        /// </summary>
        public string? CurrentValueText => (string?)GetValue(CurrentValueTextProperty);

        /// <summary>
        /// The delta as text, formatted with <see cref="DeltaStringFormat"/>.
        /// </summary>
        public string? OutsideDeltaText => (string?)GetValue(OutsideDeltaTextProperty);

        /// <summary>
        /// The part of the gauge the current value covers as a fraction of the reference value
        /// (0 to 1): 5 against 10 covers the left half.
        /// </summary>
        public Rect DeltaClipping => (Rect)GetValue(DeltaClippingProperty);

        public Brush OutsideBrush { get => (Brush)GetValue(OutsideBrushProperty); set => SetValue(OutsideBrushProperty, value); }

        public Color OutsideColor { get => (Color)GetValue(OutsideColorProperty); set => SetValue(OutsideColorProperty, value); }

        public Brush LeftInsideBrush { get => (Brush)GetValue(LeftInsideBrushProperty); set => SetValue(LeftInsideBrushProperty, value); }

        public Brush RightInsideBrush { get => (Brush)GetValue(RightInsideBrushProperty); set => SetValue(RightInsideBrushProperty, value); }

        public Color LeftInsideColor { get => (Color)GetValue(LeftInsideColorProperty); set => SetValue(LeftInsideColorProperty, value); }

        public Color RightInsideColor { get => (Color)GetValue(RightInsideColorProperty); set => SetValue(RightInsideColorProperty, value); }

        public Color ForegroundColor { get => (Color)GetValue(ForegroundColorProperty); set => SetValue(ForegroundColorProperty, value); }

        protected override void OnPropertyChanged(string? propertyName = null)
        {
            // The base call raises PropertyChanged for the changed property before any derived
            // property is set.
            base.OnPropertyChanged(propertyName);
            if (propertyName == CurrentValueProperty.PropertyName || propertyName == CurrentValueStringFormatProperty.PropertyName
                || propertyName == DefaultValueStringProperty.PropertyName)
            {
                // CurrentValue is read as a string, so a value of any other type, such as a
                // number, gives null text.
                SetValue(CurrentValueTextPropertyKey, CurrentValue as string);
            }
            if (propertyName == DeltaProperty.PropertyName || propertyName == DeltaStringFormatProperty.PropertyName
                || propertyName == DefaultValueStringProperty.PropertyName)
            {
                // Likewise, only a Delta that is already a string becomes text.
                SetValue(OutsideDeltaTextPropertyKey, Delta as string);
            }
            if (propertyName == CurrentValueProperty.PropertyName || propertyName == ReferenceValueProperty.PropertyName
                || propertyName == WidthProperty.PropertyName || propertyName == HeightProperty.PropertyName)
            {
                double fraction = ToDouble(GetValue(CurrentValueProperty)) / ToDouble(GetValue(ReferenceValueProperty));
                // NaN and infinities, as from a missing value or a zero reference, give 0; finite
                // results are held to the range 0 to 1. Example: 5 against 10 gives 0.5, 15
                // against 10 gives 1, and -3 against 10 gives 0.
                fraction = double.IsFinite(fraction) ? Math.Clamp(fraction, 0, 1) : 0;
                // Width and Height are -1 before layout, hence the Max calls. With width 200 and
                // fraction 0.5 the clip is 100 wide, and its height is never below 100.
                SetValue(DeltaClippingPropertyKey, new Rect(0, 0, fraction * Math.Max(Width, 0), Math.Max(Height, 100)));
            }
        }

        private static double ToDouble(object? value)
            => value is IConvertible convertible and not string ? convertible.ToDouble(CultureInfo.InvariantCulture) : double.NaN;
    }
}
