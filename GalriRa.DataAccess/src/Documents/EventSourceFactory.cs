namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IEventSource"/>s.
    /// </summary>
    public delegate IEventSource EventSourceFactory(string tag, int id, EventSourceType type);
}
