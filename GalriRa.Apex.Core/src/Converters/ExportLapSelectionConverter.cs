using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.Converters
{
    /// <summary>Value converter returning the laps which are to be selected within an export based on the export's source.</summary>
    /// <remarks>
    /// The lap numbers are correctly formatted depending upon whether the selected source has a single or the export contains multiple laps e.g.
    /// "Lap 10" and "Laps 10 - 12" respectively.
    /// </remarks>
    [ExcludeFromCodeCoverage]
    public class ExportLapSelectionConverter : IMultiValueConverter
    {
        /// <summary>Get the resultant label.</summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Resolve the source export region.
            if (!(values != null && values.Length == 2 &&
                  values[0] is Enums.ClipRegion selectedSource &&
                  values[1] is List<DataModels.LapItem> loadedLaps))
                return BindableProperty.UnsetValue;

            // Show all loaded laps if that is the selected source.
            if (selectedSource == Enums.ClipRegion.EntireOuting)
                return Resources.Strings.Pages_Export_Settings_ClipRegion_EntireOuting;

            // No laps are loaded, so there is no label to show.
            if (loadedLaps.Count == 0)
                return BindableProperty.UnsetValue;

            // Sort the loaded laps by lap number so the first and last laps can be easily found.
            List<GalriRa.Apex.Core.DataModels.LapItem> sortedLoadedLaps = [.. loadedLaps.OrderBy(l => l.Number)];

            // Build the string representing the chosen laps.
            string text;
            // Every source other than the entire outing needs at least one lap. The check above
            // guarantees that, so indexing the first element is in range.
            switch (selectedSource)
            {
                // This shows the lowest-numbered loaded lap, matching the lap whose duration the
                // export duration converter reports for this source.
                case Enums.ClipRegion.FastestLap:
                    text = $"{Resources.Strings.Pages_Export_Preview_ClipRegion_ValueLapsPrefix_Single}{sortedLoadedLaps[0].Number}";
                    break;
                // Multiple laps are shown as a range from the lowest to the highest number, for
                // example "Laps 10 - 12". Gaps in between are not listed.
                case Enums.ClipRegion.SelectedLaps:
                    text = (sortedLoadedLaps.Count == 1)
                         ? $"{Resources.Strings.Pages_Export_Preview_ClipRegion_ValueLapsPrefix_Single}{sortedLoadedLaps[0].Number}"
                         : $"{Resources.Strings.Pages_Export_Preview_ClipRegion_ValueLapsPrefix_Plural}{sortedLoadedLaps[0].Number} - {sortedLoadedLaps.Last().Number}";
                    break;
                // This throws rather than returning an unset value, so a new region value must be
                // handled here before it can be bound.
                default:
                    throw new Exception($"Unsupported Enums.ClipRegion value {selectedSource}.");
            }

            // Return the resultant label.
            return text;
        }

        /// <summary>Convert the resultant value to the source values.</summary>
        /// <exception cref="NotImplementedException">The conversion is never performed.</exception>
        [ExcludeFromCodeCoverage]
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            { throw new System.NotImplementedException(); }
    }
}
