/*
 * Opens the file at the given path through the injected file abstraction, wraps the stream in a
 * StreamReader and passes it to the telemetry reader. Whatever definition that reader builds is
 * returned, and both stream and reader are disposed when Read returns or throws.
 */
using Qualefen.Extensions;
using System.IO;
using Qualefen.IO;
using StreamReader = System.IO.StreamReader;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class TelementryFileImporter : ITelementryFileImporter
    {
        private readonly ITelemetryReader m_telemetryReader;
        private readonly IFiles m_files;

        public TelementryFileImporter(ITelemetryReader telemetryReader, IFiles files)
        {
            m_telemetryReader = telemetryReader.ThrowIfNull(nameof(telemetryReader));
            m_files = files.ThrowIfNull(nameof(files));
        }

        public ITelemetryDataDefinition Import(string filePath)
        {
            filePath.ThrowIfNullOrWhiteSpace(nameof(filePath));

            using (Stream stream = m_files.OpenRead(filePath))
            using (StreamReader reader = new StreamReader(stream))
            {
                return m_telemetryReader.Read(reader);
            }
        }
    }
}
