using GalriRa.DataAccess;

namespace GalriRa.Mp4.v5.Data.Writers;

/// <summary>
/// Typed variant of <see cref="IGalriRaChannelWriter"/>.
/// </summary>
public interface IGalriRaChannelWriter<T> : IGalriRaChannelWriter, IChannelWriter<T>
    where T : struct
{
}
