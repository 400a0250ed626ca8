using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored event; Ticks is the event time from the outing start.
/// </summary>
public class EventRecord
{
    public EventSource Source { get; set; }

    public EventSeverity Severity { get; set; }

    public long Ticks { get; set; }

    public int Priority { get; set; }

    public string Message { get; set; }

    public byte[] Information { get; set; }

    public byte[] Data { get; set; }
}
