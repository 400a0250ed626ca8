/*
 * Reads one property value from a stream; the caller supplies its tag and property type.
 */
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBoxOutingPropertyReader
{
    IBoxOutingProperty Read(string tag, MP4PropertyType propertyType, IStreamReader streamReader);
}
