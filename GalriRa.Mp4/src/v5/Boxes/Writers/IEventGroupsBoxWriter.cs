namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="EventGroupsBoxWriter"/>.
/// </summary>
public interface IEventGroupsBoxWriter : IDictionaryBoxWriter<ushort, string, EventGroupsBox>
{}
