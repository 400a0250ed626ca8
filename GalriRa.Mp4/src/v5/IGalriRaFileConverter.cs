/*
 * Converts a parsed v5 file into an outing, given the telemetry data definition; cancellation is
 * optional.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using System.Threading;

namespace GalriRa.Mp4.v5;

public interface IGalriRaFileConverter
{
    IOuting Convert(IGalriRaV5File file, ITelemetryDataDefinition telemetryDataDefinition, CancellationToken cancellationToken = default);
}
