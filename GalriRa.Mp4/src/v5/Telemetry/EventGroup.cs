/*
 * Immutable pairing of an event group id with its tag; the tag must not be null or blank.
 */
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class EventGroup : IEventGroup
    {
        #region IEventGroup Members

        public EventGroup(ushort id, string tag)
        {
            Id = id;
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
        }

        public ushort Id { get; }
        public string Tag { get; }

        #endregion
    }
}
