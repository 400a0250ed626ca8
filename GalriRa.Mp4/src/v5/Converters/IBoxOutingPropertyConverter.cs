/*
 * Converts one box outing property into a document-model outing property, given the telemetry data
 * definition.
 */
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.Converters;

public interface IBoxOutingPropertyConverter
{
    DataAccess.Documents.IOutingProperty Convert(IBoxOutingProperty boxOutingProperty, ITelemetryDataDefinition telemetryDataDefinition);
}
