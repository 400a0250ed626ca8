/*
 * Converts bit-field calibrations between their serialization document and the model interface.
 * Reading builds a list of bit fields whose element type is picked at run time from the calibrated
 * data type, then hands that list to the injected factory. Writing maps the model back to a
 * document and delegates each bit field to the bit-field translator. The explicit
 * ICalibrationDefinitionSubtypeTranslator members forward to the typed methods, so the translator
 * can also be used through that general interface.
 */
using GalriRa.Mp4.v5.Telemetry;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
  public class BitFieldCalibrationDefinitionTranslator : IBitFieldCalibrationDefinitionTranslator
  {
    private readonly IBitFieldCalibrationDefinitionFactory m_bitFieldCalibrationDefinitionFactory;
    private readonly IBitFieldTranslator m_bitFieldTranslator;

    public BitFieldCalibrationDefinitionTranslator(
      IBitFieldCalibrationDefinitionFactory bitFieldCalibrationDefinitionFactory,
      IBitFieldTranslator bitFieldTranslator)
    {
      m_bitFieldCalibrationDefinitionFactory = bitFieldCalibrationDefinitionFactory ?? throw new ArgumentNullException(nameof(bitFieldCalibrationDefinitionFactory));
      m_bitFieldTranslator = bitFieldTranslator ?? throw new ArgumentNullException(nameof(bitFieldTranslator));
    }

    [ExcludeFromCodeCoverage]
    public IBitFieldCalibrationDefinition TranslateFrom(
      CalibrationDefinition serializationDocument,
      NumericDataType rawDataType,
      NumericDataType calibratedDataType
   )
    {
      if (serializationDocument == null)
      {
        throw new ArgumentNullException(nameof(serializationDocument));
      }

      // The zero value serves only as a sample. Because it is passed as dynamic, CreateList infers
      // T from its runtime type, so the list's element type follows calibratedDataType.
      dynamic sample = calibratedDataType.Of(0);

      var bitFields = serializationDocument.BitFields ?? throw new TelemetryDataDefinitionException($"{nameof(serializationDocument.BitFields)} must be present.");
      dynamic bitFieldsList = CreateList(sample, bitFields.TryCount());

      foreach (BitField bitField in bitFields)
      {
        // Each bit field is translated with the same calibrated type. Add and the factory's Create
        // below are bound at run time against the list's actual type, and an empty BitFields gives
        // an empty list.
        bitFieldsList.Add(m_bitFieldTranslator.TranslateFrom(bitField, calibratedDataType));
      }

      return m_bitFieldCalibrationDefinitionFactory
         .Create(rawDataType, calibratedDataType, bitFieldsList);
    }

    ICalibrationDefinition ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, ICalibrationDefinition>
       .TranslateFrom(
          CalibrationDefinition serializationDocument,
          NumericDataType rawDataType,
          NumericDataType calibratedDataType)
    {
      return TranslateFrom(serializationDocument, rawDataType, calibratedDataType);
    }

    public CalibrationDefinition TranslateTo(IBitFieldCalibrationDefinition obj)
    {
      if (obj == null)
      {
        throw new ArgumentNullException(nameof(obj));
      }

      // Gain, offset, minimum and maximum stay null. BitFields is a deferred Select, so the bit
      // fields are translated only when the document's list is enumerated.
      return new CalibrationDefinition
      {
        Type = (byte)CalibrationDefinitionType.BitField,
        DataType = (byte)obj.CalibratedDataType,
        BitFields = obj.BitFields.Select(e => m_bitFieldTranslator.TranslateTo(e))
      };
    }

    CalibrationDefinition ICalibrationDefinitionSubtypeTranslator<CalibrationDefinition, ICalibrationDefinition>
       .TranslateTo(ICalibrationDefinition obj)
    {
      // The cast throws InvalidCastException for any calibration that does not implement
      // IBitFieldCalibrationDefinition.
      return TranslateTo((IBitFieldCalibrationDefinition)obj);
    }

    /// <summary>
    /// The sample argument is used only for type inference. If its runtime type fails these
    /// constraints, binding the dynamic call fails at run time.
    /// </summary>
    private static List<IBitField<T>> CreateList<T>(T sample, int capacity)
       where T : struct, IEquatable<T>, IComparable<T>, IConvertible
    {
      return new List<IBitField<T>>(capacity);
    }
  }
}
