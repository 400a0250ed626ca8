namespace GalriRa.Apex.Core.Converters
{
    /// <summary>Value converter returning the document title displayed within <see cref="Windows.MainWindow"/>.</summary>
    /// <remarks>
    /// The document title is either the default value or is formatted to show the current active outing path.
    /// </remarks>
    public class MainWindowTitleConverter : IValueConverter
    {
        /// <summary>Get the resultant document title.</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a string value counts as an outing path. Null or any other type falls back to
            // the default title, so clearing the outing resets the window title.
            return value switch
            {
                string outingPath => string.Format(Resources.Strings.Window_Title_Outing, outingPath, culture),
                _ => Resources.Strings.Window_Title_Default,
            };
        }

        /// <summary>Convert the resultant value to the source values.</summary>
        /// <exception cref="NotImplementedException">The conversion is never performed.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            { throw new NotImplementedException(); }
    }
}
