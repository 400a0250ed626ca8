/*
 * Delegate that combines channel and bit-field channel collections into one telemetry definition
 * metadata object.
 */
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5;

public delegate ITelemetryDefinitionOutingMetadata TelemetryDefinitionOutingMetadataFactory(
    IChannels channels,
    IBitFieldChannels bitFieldChannels
);
