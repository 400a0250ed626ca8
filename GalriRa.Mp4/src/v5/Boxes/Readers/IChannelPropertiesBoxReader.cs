/*
 * Reads the channel properties box from its metadata and a stream. Rate tables are passed in as an
 * argument, so the caller has to obtain them before reading this box.
 */
using System.Collections.Generic;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IChannelPropertiesBoxReader
{
    ChannelPropertiesBox Read(BoxMetadata channelPropertiesBoxMetadata, IEnumerable<IRateTable> rateTables,
        IStreamReader streamReader);
}
