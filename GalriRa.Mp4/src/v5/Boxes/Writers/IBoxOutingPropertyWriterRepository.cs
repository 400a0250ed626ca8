/*
 * Looks up a property writer by the property's tag rather than its type code, returning false when
 * none exists.
 */
namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBoxOutingPropertyWriterRepository
{
    bool TryGetOutingPropertyWriter(string propertyTag, out IBoxOutingPropertyWriter outingPropertyWriter);
}
