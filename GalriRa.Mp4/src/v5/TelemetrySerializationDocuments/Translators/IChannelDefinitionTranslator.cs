namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;

/// <summary>
/// Service interface of <see cref="ChannelDefinitionTranslator"/>.
/// </summary>
public interface IChannelDefinitionTranslator : ITranslator<ChannelDefinition, Telemetry.IChannelDefinition>
{}
