/*
 * Reads one channel's properties from a stream, using a map from ushort keys to raw numeric types.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;
using System.Collections.Generic;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IChannelPropertiesReader
{
    IChannelProperties Read(
        IReadOnlyDictionary<ushort, NumericDataType> rawDataTypes,
        IStreamReader streamReader
    );
}
