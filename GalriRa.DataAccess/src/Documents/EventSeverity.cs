namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Denotes the severity of an event.
    /// </summary>
    public enum EventSeverity
    {
        /// <summary>
        /// Severities are ordered by number, from Debug at 0 to Error at 3.
        /// </summary>
        Debug = 0,
        Information = 1,
        Warning = 2,
        Error = 3,
    }
}
