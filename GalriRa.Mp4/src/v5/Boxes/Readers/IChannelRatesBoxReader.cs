namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="ChannelRatesBoxReader"/>.
/// </summary>
public interface IChannelRatesBoxReader : IBoxReader<ChannelRatesBox>
{}
