using System.Diagnostics.CodeAnalysis;

using Qualefen.Data;

namespace GalriRa.Apex.Core.Converters
{
    /// <summary>Value converter returning the duration of an export based on source selection and loaded laps.</summary>
    [ExcludeFromCodeCoverage]
    public class ExportDurationConverter : IMultiValueConverter
    {
        /// <summary>Get the resultant duration.</summary>
        /// <remarks>
        /// The currently supported export sources are: selected laps, the fastest lap and all loaded laps. The conversion logic for each of
        /// these cases is handled here.
        /// </remarks>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Resolve the source export region.
            if (!(values != null && values.Length == 3 &&
                  values[0] is Enums.ClipRegion selectedSource &&
                  values[1] is TimeSpan loadedDuration &&
                  values[2] is List<DataModels.LapItem> loadedLaps))
                return BindableProperty.UnsetValue;

            // Show the duration of all loaded laps if that is the selected source.
            if (selectedSource == Enums.ClipRegion.EntireOuting)
                return FormatTimeSpan(loadedDuration);

            // No laps are loaded, so there is no duration to show.
            if (loadedLaps.Count == 0)
                return BindableProperty.UnsetValue;

            // Sort the loaded laps by lap number so the first and last laps can be easily found.
            List<GalriRa.Apex.Core.DataModels.LapItem> sortedLoadedLaps = [.. loadedLaps.OrderBy(l => l.Number)];

            // Select which laps will be exported and the resultant duration.
            TimeSpan exportDuration = TimeSpan.Zero;
            // There is no default case: any other region leaves the duration at zero, which is
            // shown as "00:00".
            switch (selectedSource)
            {
                // Because the laps are sorted by number, this takes the duration of the
                // lowest-numbered loaded lap, so the loaded list is expected to hold just the lap
                // to export for this source.
                case Enums.ClipRegion.FastestLap:
                    exportDuration = sortedLoadedLaps[0].SourceTimeRegion.Duration;
                    break;
                // With several laps the span runs from the first lap's start to the last lap's
                // end, so any time between laps is included. For example, laps starting at 10:00
                // and ending at 14:30 give 04:30.
                case Enums.ClipRegion.SelectedLaps:
                    // A single lap uses its own duration rather than end minus start. For one lap
                    // both give the same span.
                    exportDuration = sortedLoadedLaps.Count == 1
                        ? sortedLoadedLaps[0].SourceTimeRegion.Duration
                        : (sortedLoadedLaps.Last().SourceTimeRegion.End - sortedLoadedLaps[0].SourceTimeRegion.Start);
                    break;
            }

            // Format the duration as text.
            return FormatTimeSpan(exportDuration);
        }

        /// <summary>Convert the resultant value to the source values.</summary>
        /// <exception cref="NotImplementedException">The conversion is never performed.</exception>
        [ExcludeFromCodeCoverage]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            { throw new NotImplementedException(); }

        /// <summary>Format a <see cref="TimeSpan"/> as a string to be displayed to the user.</summary>
        /// <param name="timeSpan">The <see cref="TimeSpan"/> to format.</param>
        /// <return>The formatted value.</return>
        /// <remarks>
        /// The duration is formatted as MM:ss, for durations up to an hour, HH:MM:SS for durations longer than an hour.
        /// </remarks>
        static string FormatTimeSpan(TimeSpan timeSpan) =>
            timeSpan.TotalHours < 1d ? timeSpan.ToString(@"mm\:ss") : timeSpan.ToString(@"hh\:mm\:ss");
    }
}
