/*
 * Converts the outing properties box into the document-model property collection, with the
 * telemetry data definition available during the conversion.
 */
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBoxOutingPropertiesConverter
{
    IOutingProperties Convert(
        OutingPropertiesBox box,
        ITelemetryDataDefinition telemetryDataDefinition
    );
}
