/*
 * Creates a property converter for value type T and an MP4PropertyType code.
 */
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5.Converters;

public interface IBoxOutingPropertyConverterFactory
{
    IBoxOutingPropertyConverter Create<T>(
        MP4PropertyType mp4PropertyType
    );
}
