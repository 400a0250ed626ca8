namespace GalriRa.Mp4.v4.Boxes {
    /// <summary>
    /// Defines a property used to describe an GalriRa outing.
    /// </summary>
    public interface IOutingProperty {
        /// <summary>
        /// A key associated to the property.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// The name associated to the property.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The default value associated with the property.
        /// </summary>
        string Value { get; }
    }

    /// <summary>
    /// Used to describe the properties that stitch together a version 4 GalriRa file.
    /// </summary>
    public delegate IOutingProperty OutingPropertyFactory(string name, string key, string value);
}
