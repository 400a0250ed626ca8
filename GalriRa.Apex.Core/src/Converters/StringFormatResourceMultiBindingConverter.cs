using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Converters
{
    /// <summary>Value converter formatting a provided string resource with a bound value.</summary>
    [ExcludeFromCodeCoverage]
    public class StringFormatResourceMultiBindingConverter : IMultiValueConverter
    {
        /// <summary>Get or set the string to return instead of formatting a <see langword="null"/> bound value.</summary>
        public string TargetNullValue { get; set; } = null;

        /// <summary>Get the resultant formatted resource string.</summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Validate the array and format string are both valid.
            if (!(values != null && values.Length == 2 &&
                  values[0] is string format && !string.IsNullOrWhiteSpace(format)))
                return BindableProperty.UnsetValue;

            // The object is null but the presenter has a replacement non-null value configured, return that instead.
            if (values[1] is null && TargetNullValue != null)
                return TargetNullValue;

            // Return a formatted string containing the bound object.
            return string.Format(culture, format, values[1]);
        }

        /// <summary>Convert the resultant value to the source values.</summary>
        /// <exception cref="NotImplementedException">The conversion is never performed.</exception>
        [ExcludeFromCodeCoverage]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            { throw new NotImplementedException(); }
    }
}
