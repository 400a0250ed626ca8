using System;

namespace Qualefen.Infrastructure {
    /// <summary>
    /// Provides information about an assembly.
    /// </summary>
    public interface IAssemblyInfoReader {

        /// <summary>
        /// Gets the application name.
        /// </summary>
        string ApplicationName {
            // All of these values are read from assembly attributes, so they stay fixed while the
            // app runs.
            get;
        }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        string ApplicationVersion {
            get;
        }

        /// <summary>
        /// Gets the application copyright.
        /// </summary>
        string ApplicationCopyright {
            get;
        }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        Version AssemblyVersion {
            // AssemblyVersion is a parsed Version, whereas ApplicationVersion is display text.
            get;
        }
    }
}
