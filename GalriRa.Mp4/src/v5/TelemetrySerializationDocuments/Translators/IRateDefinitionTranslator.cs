namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="RateDefinitionTranslator"/>.
/// </summary>
public interface IRateDefinitionTranslator : ITranslator<RateDefinition, Telemetry.IRateDefinition>
{}
