/*
 * Defines a gauge view whose bindable properties carry a title, a current value, a unit and their
 * styling, and whose getters turn the stored values into display strings. Changes to Title or
 * UnitTag rebuild TitleWithUnitAbbreviation through one unit-to-abbreviation converter shared by
 * all instances. CurrentValue and WidestValues both format with CurrentValueStringFormat in the
 * current culture, so the widest values follow the same layout as the shown value.
 */
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using GalriRa.UI.Converters;
using Qualefen.Input;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GalriRa.UI.Controls.Gauges
{
    public class ValueGauge : ContentView
    {
        #region Properties

        /// <summary>
        /// Each change re-derives TitleWithUnitAbbreviation; keeping the default empty title is not
        /// a change, so that property stays empty until Title or UnitTag is assigned.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(ValueGauge), string.Empty, BindingMode.TwoWay, propertyChanged: (b, os, ns) => ((ValueGauge)b).UpdateTitleWithUnitAbbreviation());

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(ValueGauge), 7d, BindingMode.TwoWay);

        /// <summary>
        /// FontSizeConverter lets XAML give named sizes as well as numbers, like the other font
        /// size properties here.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double TitleFontSize
        {
            get => (double)GetValue(TitleFontSizeProperty);
            set => SetValue(TitleFontSizeProperty, value);
        }

        public static readonly BindableProperty TitleFontAttributesProperty = BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(ValueGauge), default(FontAttributes), BindingMode.TwoWay);

        public FontAttributes TitleFontAttributes
        {
            get => (FontAttributes)GetValue(TitleFontAttributesProperty);
            set => SetValue(TitleFontAttributesProperty, value);
        }

        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(ValueGauge), Colors.Black, BindingMode.TwoWay);

        public Color TitleColor
        {
            get => (Color)GetValue(TitleColorProperty);
            set => SetValue(TitleColorProperty, value);
        }

        public static readonly BindableProperty TitleTappedCommandProperty = BindableProperty.Create(nameof(TitleTappedCommand), typeof(ICommand), typeof(ValueGauge), null, BindingMode.TwoWay);

        public ICommand TitleTappedCommand
        {
            get => (ICommand)GetValue(TitleTappedCommandProperty);
            set => SetValue(TitleTappedCommandProperty, value);
        }

        public static readonly BindableProperty TitleTappedCommandParameterProperty = BindableProperty.Create(nameof(TitleTappedCommandParameter), typeof(object), typeof(ValueGauge), null, BindingMode.TwoWay);

        public object TitleTappedCommandParameter
        {
            get => GetValue(TitleTappedCommandParameterProperty);
            set => SetValue(TitleTappedCommandParameterProperty, value);
        }

        /// <summary>
        /// Only UpdateTitleWithUnitAbbreviation writes this, through the private setter, even
        /// though the property is declared TwoWay.
        /// </summary>
        public static readonly BindableProperty TitleWithUnitAbbreviationProperty = BindableProperty.Create(nameof(TitleWithUnitAbbreviation), typeof(string), typeof(ValueGauge), string.Empty, BindingMode.TwoWay);

        public string TitleWithUnitAbbreviation
        {
            get => (string)GetValue(TitleWithUnitAbbreviationProperty);
            private set => SetValue(TitleWithUnitAbbreviationProperty, value);
        }

        public static readonly BindableProperty CurrentValueProperty = BindableProperty.Create(nameof(CurrentValue), typeof(object), typeof(ValueGauge), null, BindingMode.TwoWay);

        public object CurrentValue
        {
            // The getter returns the formatted string, not the stored object, so reading
            // CurrentValue gives text: a double 3.14159 with format F2 reads as 3.14 in an English
            // culture, and NaN or null reads as DefaultValueString.
            get => FormatValue(value: GetValue(CurrentValueProperty), stringFormat: CurrentValueStringFormat, defaultValue: DefaultValueString);
            set => SetValue(CurrentValueProperty, value);
        }

        public static readonly BindableProperty CurrentValueFontSizeProperty = BindableProperty.Create(nameof(CurrentValueFontSize), typeof(double), typeof(ValueGauge), 6d, BindingMode.TwoWay);

        [TypeConverter(typeof(FontSizeConverter))]
        public double CurrentValueFontSize
        {
            get => (double)GetValue(CurrentValueFontSizeProperty);
            set => SetValue(CurrentValueFontSizeProperty, value);
        }

        public static readonly BindableProperty CurrentValueColorProperty = BindableProperty.Create(nameof(CurrentValueColor), typeof(Color), typeof(ValueGauge), Colors.Black, BindingMode.TwoWay);

        [TypeConverter(typeof(ColorConverter))]
        public Color CurrentValueColor
        {
            get => (Color)GetValue(CurrentValueColorProperty);
            set => SetValue(CurrentValueColorProperty, value);
        }

        /// <summary>
        /// G is the general numeric format, which keeps only the digits a value needs.
        /// </summary>
        public static readonly BindableProperty CurrentValueStringFormatProperty = BindableProperty.Create(nameof(CurrentValueStringFormat), typeof(string), typeof(ValueGauge), "G", BindingMode.TwoWay);

        public string CurrentValueStringFormat
        {
            get => (string)GetValue(CurrentValueStringFormatProperty);
            set => SetValue(CurrentValueStringFormatProperty, value);
        }

        public static readonly BindableProperty WidestValuesProperty = BindableProperty.Create(nameof(WidestValues), typeof(IEnumerable), typeof(ValueGauge), null, BindingMode.TwoWay);

        public IEnumerable WidestValues
        {
            // Each entry is formatted like CurrentValue but without a default string, then every
            // digit is blanked: with format F1 in an English culture, 123.4 becomes three figure
            // spaces, a point and one more. NaN or null entries come out as null.
            get => FormatValues(values: (IEnumerable)GetValue(WidestValuesProperty), stringFormat: CurrentValueStringFormat)?.Select(value => UniformiseDigits(value));
            set => SetValue(WidestValuesProperty, value);
        }

        /// <summary>
        /// A null tag or UnitTags.None leaves out the bracketed abbreviation.
        /// </summary>
        public static readonly BindableProperty UnitTagProperty = BindableProperty.Create(nameof(UnitTag), typeof(UnitTag?), typeof(ValueGauge), PseudoUnitTags.Si, BindingMode.TwoWay, propertyChanged: (b, oldValue, newValue) => ((ValueGauge)b).UpdateTitleWithUnitAbbreviation());

        public UnitTag? UnitTag
        {
            get => (UnitTag?)GetValue(UnitTagProperty);
            set => SetValue(UnitTagProperty, value);
        }

        public static readonly BindableProperty UnitFontSizeProperty = BindableProperty.Create(nameof(UnitFontSize), typeof(double), typeof(ValueGauge), 6d, BindingMode.TwoWay);

        [TypeConverter(typeof(FontSizeConverter))]
        public double UnitFontSize
        {
            get => (double)GetValue(UnitFontSizeProperty);
            set => SetValue(UnitFontSizeProperty, value);
        }

        public static readonly BindableProperty UnitColorProperty = BindableProperty.Create(nameof(UnitColor), typeof(Color), typeof(ValueGauge), Colors.Gray, BindingMode.TwoWay);

        [TypeConverter(typeof(ColorConverter))]
        public Color UnitColor
        {
            get => (Color)GetValue(UnitColorProperty);
            set => SetValue(UnitColorProperty, value);
        }

        /// <summary>
        /// Null by default, so NaN or null values read as null unless this is set.
        /// </summary>
        public static readonly BindableProperty DefaultValueStringProperty = BindableProperty.Create(nameof(DefaultValueString), typeof(string), typeof(ValueGauge), null, BindingMode.TwoWay);

        public string DefaultValueString
        {
            get => (string)GetValue(DefaultValueStringProperty);
            set => SetValue(DefaultValueStringProperty, value);
        }

        /// <summary>
        /// Created on the first title update and shared by every ValueGauge instance.
        /// </summary>
        private static readonly Lazy<UnitToAbbreviationConverter> s_unitToAbbreviationConverter = new Lazy<UnitToAbbreviationConverter>(() => new UnitToAbbreviationConverter());

        #endregion


        #region Methods

        protected static string FormatValue(object value, string stringFormat, string defaultValue = null)
        {
            // The NaN check comes first because double is IFormattable and would otherwise print
            // the culture's NaN symbol; the trailing ?? also maps a null value or a null ToString
            // result to defaultValue.
            return (value is double doubleValue && double.IsNaN(doubleValue) ? defaultValue : value is IFormattable formattable ? formattable.ToString(stringFormat, CultureInfo.CurrentCulture) : value?.ToString()) ?? defaultValue;
        }

        /// <summary>
        /// Returns null for a null sequence and an empty list for an empty one; order and count
        /// follow the input.
        /// </summary>
        protected static ICollection<string> FormatValues(IEnumerable values, string stringFormat, string defaultValue = null)
        {
            if (values == null)
            {
                return null;
            }

            var formattedValues = new List<string>();

            foreach (var value in values)
            {
                formattedValues.Add(FormatValue(value, stringFormat, defaultValue));
            }

            return formattedValues;
        }

        /// <summary>
        /// Replaces each character that char.IsDigit accepts, which includes decimal digits of
        /// other scripts, and keeps signs, separators and letters, so -12.5 becomes a minus, two
        /// figure spaces, a point and one figure space. The default U+2007 is the figure space,
        /// which in many fonts is as wide as a digit.
        /// </summary>
        protected static string UniformiseDigits(string value, char replacement = '\u2007')
        {
            if (value == null)
            {
                return null;
            }

            // The builder starts as a copy of the string so characters can be replaced in place by
            // index.
            var valueAsCharArray = new StringBuilder(value, value.Length);

            for (int i = 0, l = valueAsCharArray.Length; i < l; i++)
            {
                if (char.IsDigit(valueAsCharArray[i]))
                {
                    valueAsCharArray[i] = replacement;
                }
            }

            return valueAsCharArray.ToString();
        }

        private void UpdateTitleWithUnitAbbreviation()
        {
            // For example, Title Speed with a unit abbreviated km/h gives Speed (km/h), while a
            // null Title gives only the bracketed part with its leading space.
            string titleWithoutUnit = Title ?? string.Empty;
            string titleUnitAbbreviation = string.Empty;

            if (!string.IsNullOrEmpty(Title))
            {
                titleWithoutUnit = Title;
            }

            if (UnitTag is { } unit && unit != UnitTags.None)
            {
                // The converter result is taken with as string, so a result that is not a string
                // leaves empty parentheses.
                titleUnitAbbreviation = $" ({s_unitToAbbreviationConverter.Value.Convert(unit, typeof(string), null, CultureInfo.CurrentCulture) as string})";
            }

            TitleWithUnitAbbreviation = $"{titleWithoutUnit}{titleUnitAbbreviation}";
        }

        #endregion
    }
}
