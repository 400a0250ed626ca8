/*
 * Reads a list of outing properties from a stream, stopping at the boxEnd position.
 */
using System.Collections.Generic;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBoxOutingPropertiesReader
{
    IReadOnlyList<IBoxOutingProperty> Read(
        IStreamReader streamReader, long boxEnd);
}
