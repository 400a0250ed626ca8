namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="RateTableTranslator"/>.
/// </summary>
public interface IRateTableTranslator : ITranslator<RateTable, Telemetry.IRateTable>
{}
