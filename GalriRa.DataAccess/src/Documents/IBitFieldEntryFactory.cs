namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Factory for creating <see cref="IBitFieldEntry{T}"/>s.
    /// </summary>
    public interface IBitFieldEntryFactory
    {
        /// <summary>
        /// Creates a new <see cref="IBitFieldEntry{T}"/>.
        /// </summary>
        IBitFieldEntry<T> Create<T>(string tag, T value) where T : struct;
    }
}
