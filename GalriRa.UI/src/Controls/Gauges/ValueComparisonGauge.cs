using System.Collections;
using System.ComponentModel;

using GalriRa.UI.Converters;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace GalriRa.UI.Controls.Gauges
{
    /// <summary>
    /// A <see cref="ValueComparisonGauge"/> displays a numeric value, its unit as well as a reference value and delta.
    /// </summary>
    public partial class ValueComparisonGauge : ValueGauge
    {
        #region Fields
        /// <summary>
        /// The reference and delta values are stored raw and formatted on read, so these bindables
        /// hold unformatted data.
        /// </summary>
        public static readonly BindableProperty ReferenceValueProperty =
            BindableProperty.Create(nameof(ReferenceValue), typeof(object), typeof(ValueComparisonGauge), null, BindingMode.TwoWay);
        
        public static readonly BindableProperty DeltaStringFormatProperty =
            BindableProperty.Create(nameof(DeltaStringFormat), typeof(string), typeof(ValueComparisonGauge), s_defaultDeltaStringFormat, BindingMode.TwoWay);
        
        public static readonly BindableProperty ReferenceValueColorProperty =
            BindableProperty.Create(nameof(ReferenceValueColor), typeof(Color), typeof(ValueComparisonGauge), Colors.Green, BindingMode.TwoWay);
        
        public static readonly BindableProperty DeltaProperty =
            BindableProperty.Create(nameof(Delta), typeof(object), typeof(ValueComparisonGauge), null, BindingMode.TwoWay);
        
        public static readonly BindableProperty ShowDeltaProperty =
            BindableProperty.Create(nameof(ShowDelta), typeof(bool), typeof(ValueComparisonGauge), false, BindingMode.TwoWay);

        public static readonly BindableProperty WidestDeltasProperty =
            BindableProperty.Create(nameof(WidestDeltas), typeof(IEnumerable), typeof(ValueComparisonGauge), null, BindingMode.TwoWay);
        
        public static readonly BindableProperty ShowComparisonProperty =
            BindableProperty.Create(nameof(ShowComparison), typeof(bool), typeof(ValueComparisonGauge), false, BindingMode.TwoWay);

        #endregion

        #region Constants
        /// <summary>
        /// The three sections cover positive, negative and zero values, with each value wrapped in
        /// parentheses; zero is shown with a plus sign.
        /// </summary>
        private const string s_defaultDeltaStringFormat = @"\(+0.00\);\(-0.00\);\(+0.00\)";
        #endregion

        /// <summary>
        /// Initialises am instance of <see cref="ValueComparisonGauge"/>.
        /// </summary>
        public ValueComparisonGauge()
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets the reference value.
        /// </summary>
        /// <value>
        /// The previous reference value.
        /// </value>
        public object ReferenceValue
        {
            // The reference value uses the same format as the current value, so the two line up
            // when compared.
            get => FormatValue(GetValue(ReferenceValueProperty), CurrentValueStringFormat, DefaultValueString);
            set => SetValue(ReferenceValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the color of the previous reference value.
        /// </summary>
        /// <value>
        /// The color of the previous reference value.
        /// </value>
        [TypeConverter(typeof(Converters.ColorConverter))]
        public Color ReferenceValueColor
        {
            get => (Color)GetValue(ReferenceValueColorProperty);
            set => SetValue(ReferenceValueColorProperty, value);
        }

        /// <summary>
        /// Gets or sets the delta for the value.
        /// </summary>
        /// <value>
        /// The delta gain from comparison with reference value.
        /// </value>
        public object Delta
        {
            // The getter returns formatted text rather than the stored value, so reading Delta and
            // setting it back stores the string form.
            get => FormatValue(GetValue(DeltaProperty), DeltaStringFormat, DefaultValueString);
            set => SetValue(DeltaProperty, value);
        }

        /// <summary>
        /// Gets or sets the string format of delta.
        /// </summary>
        /// <value>
        /// The delta string format.
        /// </value>
        public string DeltaStringFormat
        {
            get => (string)GetValue(DeltaStringFormatProperty);
            set => SetValue(DeltaStringFormatProperty, value);
        }

        /// <summary>
        /// Gets or sets the widest deltas.
        /// </summary>
        /// <value>
        /// The widest deltas.
        /// </value>
        public IEnumerable? WidestDeltas
        {
            // The widest deltas are formatted with the delta format and then passed through
            // UniformiseDigits before they are returned. A null collection gives null.
            get => FormatValues((IEnumerable)GetValue(WidestDeltasProperty), DeltaStringFormat, null)?.Select(value => UniformiseDigits(value));
            set => SetValue(WidestDeltasProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether delta is visible or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if delta is shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowDelta
        {
            get => (bool)GetValue(ShowDeltaProperty);
            set => SetValue(ShowDeltaProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether reference value is visible or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if reference value is shown; otherwise, <c>false</c>.
        /// </value>
        public bool ShowComparison
        {
            get => (bool)GetValue(ShowComparisonProperty);
            set => SetValue(ShowComparisonProperty, value);
        }
        #endregion
    }
}
