/*
 * Creates a typed outing property from a value, a tag and an MP4PropertyType code.
 */
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

public interface IBoxOutingPropertyFactory
{
    IBoxOutingProperty<T> Create<T>(
        T value,
        string tag,
        MP4PropertyType propertyType
        );
}
