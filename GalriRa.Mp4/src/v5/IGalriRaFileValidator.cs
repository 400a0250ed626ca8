using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using System.Threading;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Checks that an MP4 file carries the boxes a v5 recording needs.
/// </summary>
public interface IGalriRaFileValidator
{
    /// <summary>
    /// Each out parameter receives the metadata of one required box, which can be passed on to
    /// IGalriRaBoxReader.ReadBox. Use the out values only when this returns true.
    /// </summary>
    bool Validate(IMp4File mp4File,
        out BoxMetadata galriRaVersionInfoBoxMetadata,
        out BoxMetadata outingPropertiesBoxMetadata,
        out BoxMetadata unitsDatabaseBoxMetadata,
        out BoxMetadata channelRatesBoxMetadata,
        out BoxMetadata channelPropertiesBoxMetadata,
        out BoxMetadata eventGroupsBoxMetadata,
        CancellationToken cancellationToken = default);
}
