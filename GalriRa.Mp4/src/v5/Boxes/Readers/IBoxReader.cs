/*
 * Generic box reader that turns box metadata and a stream into a typed box; TBox is covariant.
 */
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.IO;

namespace GalriRa.Mp4.v5.Boxes.Readers;

public interface IBoxReader<out TBox>
{
    TBox Read(BoxMetadata boxMetadata, IStreamReader streamReader);
}
