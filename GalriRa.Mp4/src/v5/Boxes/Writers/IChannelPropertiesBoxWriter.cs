using GalriRa.DataAccess.Mp4.Boxes.Writers;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="ChannelPropertiesBoxWriter"/>.
/// </summary>
public interface IChannelPropertiesBoxWriter : IBoxWriter<ChannelPropertiesBox>
{}
