namespace GalriRa.Mp4.v5.Data;

/// <summary>
/// Service interface of <see cref="OutingChannelSink"/>.
/// </summary>
public interface IOutingChannelSink : IDataBlockSink<ChannelsDataBlock>
{}
