namespace GalriRa.Apps.Sessions
{
    /// <summary>
    /// Exposes the current culture name so formatting can follow the user's locale.
    /// </summary>
    public interface ICultureInfoSession
    {
        /// <summary>
        /// Returns the culture name associated with the current culture
        /// </summary>
        string CurrentCultureName { get; }
    }
}
