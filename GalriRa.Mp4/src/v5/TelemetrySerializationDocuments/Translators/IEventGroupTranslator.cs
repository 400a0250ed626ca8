namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="EventGroupTranslator"/>.
/// </summary>
public interface IEventGroupTranslator : ITranslator<EventGroup, Telemetry.IEventGroup>
{}
