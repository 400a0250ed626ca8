namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Denotes the origin of an event.
    /// </summary>
    public enum EventSourceType
    {
        /// <summary>
        /// Numeric values may be persisted with events, so existing members must keep their
        /// numbers.
        /// </summary>
        Box = 0,
        Added = 1,
        Algorithm = 2,
    }
}
