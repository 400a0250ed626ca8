namespace GalriRa.DataAccess.Documents
{
    using System;

    /// <summary>
    /// Flags for an <see cref="IOuting"/>.
    /// </summary>
    /// <remarks>
    /// This is currently an enum. Therefore, updating this enum and adding new values will need to also
    /// update the current SchemaVersion on the <see cref="GalriRa.Persistence.Tools.PersistenceContextExtensions"/>
    /// class. This is because galriRa has no concept of updating flags and the fact it's
    /// an enum means it does not allow attributes to be added.
    /// </remarks>
    [Flags]
    public enum OutingFlags
    {
        /// <summary>
        /// The flag is not set.
        /// </summary>
        [Obsolete("Use New instead.")]
        None = 0,

        /// <summary>
        /// The outing is new, i.e. it was downloaded but not yet processed by live
        /// </summary>
        New = 1 << 0,

        /// <summary>
        /// Entity is considered as more important than regular outings
        /// </summary>
        Highlight = 1 << 1,

        /// <summary>
        /// Entity has user-generated content attached
        /// </summary>
        WithNote = 1 << 2,
    }
}
