namespace GalriRa.DataAccess
{
    /// <summary>
    /// Denotes an action performed on a repository.
    /// </summary>
    public enum RepositoryAction
    {
        /// <summary>
        /// Operations may be logged by value, so the numbers must not be reordered.
        /// </summary>
        Insert = 0,
        Delete = 1,
        Update = 2,
    }
}
