/*
 * Creates an owned SVG canvas of a given width and height that writes to a stream.
 */
using Autofac.Features.OwnedInstances;

namespace GalriRa.Drawing
{
    public delegate Owned<ISvgCanvas> SvgCanvasFactory(float width, float height, IWriterStream writerStream);
}
