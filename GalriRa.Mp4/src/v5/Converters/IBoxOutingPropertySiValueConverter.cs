namespace GalriRa.Mp4.v5.Converters;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertySiValueConverter"/>.
/// </summary>
public interface IBoxOutingPropertySiValueConverter : IBoxOutingPropertyConverter
{
}
