namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines an entry of a bit field.
    /// </summary>
    public interface IBitFieldEntry
    {
        /// <summary>
        /// Gets the tag.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Gets the boxed value.
        /// </summary>
        object BoxedValue { get; }
    }

    /// <summary>
    /// Defines an entry of a bit field with a value of type <typeparamref name="T"/>.
    /// </summary>
    public interface IBitFieldEntry<T> : IBitFieldEntry where T : struct
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        T Value { get; }
    }
}
