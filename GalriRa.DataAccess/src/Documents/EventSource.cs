/*
 * Immutable identity of an event source by tag, numeric id and type. Only the tag is validated,
 * and any id, including UnknownId, is accepted.
 */
namespace GalriRa.DataAccess.Documents
{
    using Qualefen.Extensions;

    public class EventSource : IEventSource
    {
        public const int UnknownId = 0;

        public EventSource(string tag, int id, EventSourceType type)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            Id = id;
            Type = type;
        }

        public string Tag { get; }

        public int Id { get; }

        public EventSourceType Type { get; }
    }
}
