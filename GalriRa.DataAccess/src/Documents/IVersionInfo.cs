using System;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines a contract for information about software/firmware that has produced an outing file.
    /// </summary>
    public interface IVersionInfo
    {
        /// <summary>
        /// Gets the name of this version information subject.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the version of this version information subject.
        /// </summary>
        public string Version { get; }
    }

    /// <summary>
    /// Defines a factory that can be used to create instances of <see cref="IVersionInfo"/>.
    /// </summary>
    /// <param name="name">The name of the <see cref="IVersionInfo"/> to build.</param>
    /// <param name="version">The version of the <see cref="IVersionInfo"/> to build.</param>
    public delegate IVersionInfo VersionInfoFactory(string name, string version);
}
