using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Apex.Core.Converters
{
    /// <summary>Value converter returning a client-appropriate overlay group display name.</summary>
    /// <remarks>
    /// Each <see cref="Tags.Overlays.Schema.OverlayGroupTag"/> is resolved to its equivalent client-friendly display name rather than a
    /// formatted representation of their respective property identifier within <see cref="Tags.Overlays.OverlayGroupTags"/>.
    /// </remarks>
    public class OverlayGroupTagDisplayNameValueConverter : IValueConverter
    {
        /// <summary>Get the client-friendly display name for the provided <see cref="OverlayGroupTag"/>.</summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-tag value, including null, yields null so the bound text shows nothing instead
            // of throwing.
            if (value is not OverlayGroupTag overlayGroupTag)
                return null;

            // The tags are matched in turn against the four known group tags, and each one maps to
            // its own localised display name.
            if (overlayGroupTag == Tags.Overlays.OverlayGroupTags.None)
                return Resources.Strings.OverlayGroupTag_None_DisplayName;

            if (overlayGroupTag == Tags.Overlays.OverlayGroupTags.Sport)
                return Resources.Strings.OverlayGroupTag_Sport_DisplayName;

            if (overlayGroupTag == Tags.Overlays.OverlayGroupTags.Track)
                return Resources.Strings.OverlayGroupTag_Track_DisplayName;

            if (overlayGroupTag == Tags.Overlays.OverlayGroupTags.Timing)
                return Resources.Strings.OverlayGroupTag_Timing_DisplayName;

            // A tag outside the four known groups has no display name, and null is returned for
            // it. A new group needs its own branch and resource string.
            return null;
        }

        /// <summary>Convert the resultant value to the source values.</summary>
        /// <exception cref="NotImplementedException">The conversion is never performed.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            { throw new NotImplementedException(); }
    }
}
