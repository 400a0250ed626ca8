using System.Globalization;
using GalriRa.Tags.Schema;
using Qualefen.Services;

namespace GalriRa.UI.Converters;

/// <summary>
/// Converts a unit tag to its abbreviation from the units database; anything else gives null.
/// </summary>
public class UnitToAbbreviationConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is UnitTag unitTag ? UIModule.DependencyService?.Resolve<IUnitsDatabaseService>()?.GetUnitAbbreviation(unitTag) : null;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();
}
