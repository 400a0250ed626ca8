/*
 * Untyped writer for one outing property, for use when the value type is not known statically.
 */
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBoxOutingPropertyWriter
{
    void Write(IBoxOutingProperty outingProperty, IStreamWriter streamWriter);
}
