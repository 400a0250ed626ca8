using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored event source; equal by value, so the pooling translator shares one translated source
/// among equal records.
/// </summary>
public class EventSource : IEquatable<EventSource>
{
    public string Tag { get; set; }

    public int Id { get; set; }

    public EventSourceType Type { get; set; }

    public bool Equals(EventSource other) => other is not null && Tag == other.Tag && Id == other.Id && Type == other.Type;

    public override bool Equals(object obj) => Equals(obj as EventSource);

    public override int GetHashCode() => HashCode.Combine(Tag, Id, Type);
}
