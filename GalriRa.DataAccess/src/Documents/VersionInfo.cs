namespace GalriRa.DataAccess.Documents
{
    using System;

    /// <summary>
    /// Basic information describing an application or format by it's name and version number.
    /// </summary>
    public class VersionInfo : IVersionInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VersionInfo"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        /// <exception cref="ArgumentNullException">
        /// name
        /// or
        /// version
        /// </exception>
        public VersionInfo(string name, string version)
        {
            // Null, empty and whitespace-only values all throw ArgumentNullException, including
            // when the string is non-null but blank.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The version is kept as free text; no version format is checked.
            if (string.IsNullOrWhiteSpace(version))
            {
                throw new ArgumentNullException(nameof(version));
            }

            this.Name = name;
            this.Version = version;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; }
    }
}
