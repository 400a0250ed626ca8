using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Readers;

public interface IGalriRaBoxReader
{
    /// <summary>
    /// Reads the six format boxes from metadata obtained through IGalriRaFileValidator.Validate.
    /// </summary>
    GalriRaBox ReadBox(
        BoxMetadata galriRaVersionInfoBoxMetadata,
        BoxMetadata outingPropertiesBoxMetadata,
        BoxMetadata unitsDatabaseBoxMetadata,
        BoxMetadata channelRatesBoxMetadata,
        BoxMetadata channelPropertiesBoxMetadata,
        BoxMetadata eventGroupsBoxMetadata,
        IStreamReader streamReader
    );
}
