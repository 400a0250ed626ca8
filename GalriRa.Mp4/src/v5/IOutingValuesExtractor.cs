/*
 * Builds an outing from the outing properties box, the version information box and the telemetry
 * data definition, with the recording duration supplied separately.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Boxes;
using GalriRa.Mp4.v5.Telemetry;
using System;

namespace GalriRa.Mp4.v5;

public interface IOutingValuesExtractor
{
    IOuting Extract(OutingPropertiesBox outingPropertiesBox, GalriRaVersionInformationBox versionInformationBox, ITelemetryDataDefinition telemetryDataDefinition, TimeSpan duration);
}
