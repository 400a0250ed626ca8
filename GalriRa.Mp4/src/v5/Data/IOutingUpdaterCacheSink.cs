namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Service interface of <see cref="OutingUpdaterCacheSink"/>.
/// </summary>
public interface IOutingUpdaterCacheSink : IDataBlockSink<ChannelsDataBlock>
{
}
