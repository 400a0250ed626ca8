namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="EventGroupsBoxReader"/>.
/// </summary>
public interface IEventGroupsBoxReader : IBoxReader<EventGroupsBox>
{}
