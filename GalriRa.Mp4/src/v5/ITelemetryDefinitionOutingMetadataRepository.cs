/*
 * Looks up outing metadata for a telemetry data definition, either by the definition object itself
 * or by a Guid definition id.
 */
using Qualefen;
using System;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5;

public interface ITelemetryDefinitionOutingMetadataRepository
{
    ITelemetryDefinitionOutingMetadata GetFor(
        ITelemetryDataDefinition telemetryDataDefinition
    );

    ITelemetryDefinitionOutingMetadata GetFor(
        Guid telemetryDataDefinitionId
    );
}
