/*
 * Typed writer variant whose T is contravariant; it also implements the untyped writer.
 */
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IBoxOutingPropertyWriter<in T> : IBoxOutingPropertyWriter
{
    void Write(IBoxOutingProperty<T> outingProperty, IStreamWriter streamWriter);
}
