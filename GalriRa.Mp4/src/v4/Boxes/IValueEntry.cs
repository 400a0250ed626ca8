namespace GalriRa.Mp4.v4.Boxes {
    /// <summary>
    /// Defines meta-data for a single value entry.
    /// </summary>
    public interface IValueEntry {
        /// <summary>
        /// The name of the value definition.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Uniquely identifies the type of data to follow.
        /// </summary>
        DataTypeCode TypeCode { get; }

        /// <summary>
        /// The value.
        /// </summary>
        object Value { get; }
    }

    /// <summary>
    /// Builds an instance of <see cref="IValueEntry"/>.
    /// </summary>
    public delegate IValueEntry ValueEntryFactory(string name, DataTypeCode typeCode, object value);
}
