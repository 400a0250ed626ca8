/*
 * Turns text into a telemetry data definition in two steps. The injected deserializer reads the
 * text into a TelemetrySerializationDocuments.TelemetryDataDefinition document, and the translator
 * converts that document into the definition returned. Exceptions from either step are not caught
 * here and reach the caller.
 */
using GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators;
using Qualefen.Extensions;
using Qualefen.Yaml;
using System.IO;

namespace GalriRa.Mp4.v5.Telemetry
{
  public class TelemetryReader : ITelemetryReader
  {
    private readonly IDeserializer m_deserializer;
    private readonly ITelemetryDataDefinitionTranslator m_telemetryDataDefinitionTranslator;

    public TelemetryReader(IDeserializer deserializer, ITelemetryDataDefinitionTranslator telemetryDataDefinitionTranslator)
    {
      m_deserializer = deserializer.ThrowIfNull(nameof(deserializer));
      m_telemetryDataDefinitionTranslator = telemetryDataDefinitionTranslator.ThrowIfNull(nameof(telemetryDataDefinitionTranslator));
    }

    public ITelemetryDataDefinition Read(TextReader reader)
    {
      reader.ThrowIfNull(nameof(reader));

      return m_telemetryDataDefinitionTranslator.TranslateFrom(m_deserializer.Deserialize<TelemetrySerializationDocuments.TelemetryDataDefinition>(reader)
      );
    }
  }
}
