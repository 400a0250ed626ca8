/*
 * Stored event group: tag, numeric id, name and its event records.
 */
namespace GalriRa.DataAccess.InternalDocuments;

public class EventGroup
{
    public string Tag { get; set; }

    public int Id { get; set; }

    public string Name { get; set; }

    public List<EventRecord> Events { get; set; } = new();
}
