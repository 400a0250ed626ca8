namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines the source of an event.
    /// </summary>
    public interface IEventSource
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        EventSourceType Type { get; }
    }
}
