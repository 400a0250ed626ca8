namespace GalriRa.Mp4.v5.Telemetry
{
    using System.IO;

    /// <summary>
    /// Reads a whole telemetry data definition from text; the caller keeps ownership of the reader.
    /// </summary>
    public interface ITelemetryReader
    {
        /// <summary>
        /// Reads telemetry from a file into memory.
        /// </summary>
        /// <param name="reader">The source of the data.</param>
        /// <returns>The telemetry data.</returns>
        ITelemetryDataDefinition Read(TextReader reader);
    }
}
