/*
 * Try-pattern lookup of a property converter by MP4PropertyType, returning false when none exists.
 */
namespace GalriRa.Mp4.v5.Converters;

public interface IBoxOutingPropertyConverterRepository
{
    bool TryGet(
        Boxes.MP4PropertyType propertyType,
        out IBoxOutingPropertyConverter converter
    );
}
