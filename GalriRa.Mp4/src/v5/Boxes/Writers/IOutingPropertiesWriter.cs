/*
 * Writes a whole sequence of box outing properties to a stream writer in one call.
 */
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Writers;

public interface IOutingPropertiesWriter
{
    void WriteProperties(IEnumerable<IBoxOutingProperty> outingProperties, IStreamWriter streamWriter);
}
