/*
 * Declares a one-way translation from a telemetry definition document into a telemetry definition
 * object, with no reverse method.
 */
using GalriRa.Mp4.v5.Telemetry;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    /// <summary>
    /// Translates <see cref="TelemetryDataDefinition"/>
    /// </summary>
    public interface ITelemetryDataDefinitionTranslator
    {
        ITelemetryDataDefinition TranslateFrom(TelemetryDataDefinition serializationDocument);
    }
}
