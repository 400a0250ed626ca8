namespace GalriRa.Mp4.v5.Converters;

/// <summary>
/// Converter for properties whose boxed value is a <typeparamref name="T"/>.
/// </summary>
public interface IBoxOutingPropertyConverter<T> : IBoxOutingPropertyConverter
{
}
