/*
 * Converts bit-field entries between serialization documents and the model. Reading checks the
 * tag, converts the unsigned value to the calibrated data type and has the injected factory build
 * the entry. Writing copies the partial tag and turns the boxed value back into an unsigned 64-bit
 * number.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
  public class BitFieldEntryTranslator : IBitFieldEntryTranslator
  {
    private readonly IBitFieldEntryFactory m_bitFieldEntryFactory;

    public BitFieldEntryTranslator(IBitFieldEntryFactory bitFieldEntryFactory)
    {
      m_bitFieldEntryFactory = bitFieldEntryFactory ?? throw new ArgumentNullException(nameof(bitFieldEntryFactory));
    }

    [ExcludeFromCodeCoverage]
    public IBitFieldEntry TranslateFrom(
      BitFieldEntry serializationDocument,
      NumericDataType calibratedDataType
   )
    {
      if (serializationDocument == null)
      {
        throw new ArgumentNullException(nameof(serializationDocument));
      }

      string partialTag = serializationDocument.Tag;
      if (string.IsNullOrWhiteSpace(partialTag))
      {
        throw new TelemetryDataDefinitionException($"{nameof(IBitFieldEntry.PartialTag)} must be valid.");
      }

      dynamic value;

      try
      {
        // An OverflowException from this conversion is rethrown as a
        // TelemetryDataDefinitionException that names the expected type and keeps the original as
        // its inner exception.
        value = calibratedDataType.Of(serializationDocument.Value);
      }
      catch (OverflowException e)
      {
        throw new TelemetryDataDefinitionException($"{nameof(serializationDocument.Value)} must be a {calibratedDataType}.", e);
      }

      // Because value is dynamic, the factory overload is chosen at run time from the converted
      // value's actual type.
      return m_bitFieldEntryFactory.Create(value, partialTag);
    }

    public BitFieldEntry TranslateTo(IBitFieldEntry obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      return new BitFieldEntry
      {
        Tag = obj.PartialTag,
        Value =  obj.BoxedValue.ToUInt64(CultureInfo.InvariantCulture)
      };
    }
  }
}
