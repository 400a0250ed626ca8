namespace GalriRa.Mp4.v5.Telemetry
{
    using System;

    /// <summary>
    /// Imports a telemetry data definition from a file path; the documented exceptions are those of
    /// opening and reading the file.
    /// </summary>
    public interface ITelementryFileImporter
    {
        /// <summary>
        /// Imports a telemetry data definition from a file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <exception cref="ArgumentException">filePath references an existing directory.</exception>
        /// <exception cref="ArgumentNullException">filePath is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">filePath is empty.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurred while opening the file.</exception>
        /// <exception cref="System.UnauthorizedAccessException">filePath specified a file that is read-only.-or- This operation is not supported on the current platform.-or- filePath specified a directory.-or- The caller does not have the required permission.</exception>
        /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both exceed the system-defined maximum length.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid (for example, it is on an unmapped drive).</exception>
        /// <exception cref="System.IO.FileNotFoundException">The file cannot be found.</exception>
        /// <exception cref="System.Runtime.Serialization.SerializationException">There is a structural error within the read data;</exception>
        ITelemetryDataDefinition Import(string filePath);
    }
}
