/*
 * Parses a version 4 values box into a ValuesBox. Starting at the box content offset, it reads a
 * run of entries, each a 4-byte property id, a 4-byte type code and a payload, until the counted
 * bytes reach the content size. Named properties go to typed value readers: car name, UTC and
 * local time and date, time zone, software version, language, country code, unit scheme and
 * fastest lap. Any other id goes to the unknown value reader, which receives the outing property
 * and value entry lists. Properties never seen stay null or zero in the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Boxes.Readers
{
  public class ValuesBoxReader : IValuesBoxReader
  {
    private readonly IStringValueReader m_stringValueReader;
    private readonly IUnsignedIntValueReader m_unsignedIntValueReader;
    private readonly IUnsignedLongValueReader m_unsignedLongValueReader;
    private readonly IUnknownValueReader m_unknownValueReader;
    private readonly IFourCCInterpreter m_fourCCInterpreter;

    public ValuesBoxReader(
      IStringValueReader stringValueReader,
      IUnsignedIntValueReader unsignedIntValueReader,
      IUnsignedLongValueReader unsignedLongValueReader,
      IUnknownValueReader unknownValueReader,
      IFourCCInterpreter fourCCInterpreter)
    {
      m_stringValueReader = stringValueReader ??
        throw new ArgumentNullException(nameof(stringValueReader));
      m_unsignedIntValueReader = unsignedIntValueReader ??
        throw new ArgumentNullException(nameof(unsignedIntValueReader));
      m_unsignedLongValueReader = unsignedLongValueReader ??
        throw new ArgumentNullException(nameof(unsignedLongValueReader));
      m_unknownValueReader = unknownValueReader ??
        throw new ArgumentNullException(nameof(unknownValueReader));
      m_fourCCInterpreter = fourCCInterpreter ??
        throw new ArgumentNullException(nameof(fourCCInterpreter));
    }

    public ValuesBox Read(BoxMetadata valuesBoxMetadata, IStreamReader streamReader)
    {
      if (valuesBoxMetadata == null)
      {
        throw new ArgumentNullException(nameof(valuesBoxMetadata));
      }

      if (streamReader == null)
      {
        throw new ArgumentNullException(nameof(streamReader));
      }

      // Seeking to the content offset first means parsing does not depend on where earlier reads
      // left the stream.
      streamReader.Position = (long)valuesBoxMetadata.ContentOffset;

      string carName = null;
      string utcTime = null;
      string utcDate = null;
      UInt64 utcTimestamp = 0;
      string localTime = null;
      string localDate = null;
      string timeZone = null;
      string softwareVersion = null;
      string language = null;
      string countryCode = null;
      string unitSchemeFourCc = null;
      UInt64 fastestLap = 0;
      var outingProperties = new List<IOutingProperty>();
      var valueEntries = new List<IValueEntry>();

      // An empty box reads nothing and returns a ValuesBox with every field at its default and
      // both lists empty.
      if (valuesBoxMetadata.ContentSize > 0)
      {
        // Reads unknown, arbitrary length value arrays until we hit the end of the contents. We don't know
        // how many values we will read so we check the position of the reader to see if we have more to read.
        var bytesRead = 0L;

        var valuesBoxContentSize = (long)valuesBoxMetadata.ContentSize;
        // The loop relies on each value reader adding its payload length to bytesRead through the
        // ref argument. For example, an entry whose payload length is 8 advances the count by 4 +
        // 4 + 8 = 16.
        while (bytesRead < valuesBoxContentSize)
        {
          var dataTypeValue = streamReader.ReadUnsignedInt();
          bytesRead += sizeof(uint);

          // The type code is read as a raw uint and checked against the enum before the cast. An
          // undefined code throws, with its four-character form in the message, and never reaches
          // a reader.
          var dataTypeCode = streamReader.ReadUnsignedInt();
          bytesRead += sizeof(uint);

          if (!Enum.IsDefined(typeof(DataTypeCode), dataTypeCode))
          {
            throw new InvalidDataException($"{m_fourCCInterpreter.ConvertToString(dataTypeCode)} is not defined in {nameof(DataTypeCode)}.");
          }

          var typeCode = (DataTypeCode)dataTypeCode;
          // The property id is cast without a range check, because any id outside the named cases
          // falls to the default branch.
          var recordingPropertyValue = (RecordingPropertyValue)dataTypeValue;
          // A property that appears twice keeps the value of its last occurrence, since each case
          // overwrites its local.
          switch (recordingPropertyValue)
          {
            case RecordingPropertyValue.CarName:
              carName = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.UtcTime:
              utcTime = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.UtcDate:
              utcDate = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.UtcTimestamp:
              utcTimestamp = m_unsignedLongValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.LocalTime:
              localTime = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.LocalDate:
              localDate = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.TimeZone:
              timeZone = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.SoftwareVersion:
              softwareVersion = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.Language:
              language = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.CountryCode:
              countryCode = m_stringValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            case RecordingPropertyValue.UnitSchemeFourCc:
              // The unit scheme is stored as a 32-bit four-character code and converted to its
              // string form here.
              unitSchemeFourCc = m_fourCCInterpreter.ConvertToString(m_unsignedIntValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead));
              break;
            case RecordingPropertyValue.FastestLap:
              fastestLap = m_unsignedLongValueReader.Read(streamReader, recordingPropertyValue, typeCode, ref bytesRead);
              break;
            default:
              // The raw uint id is passed instead of the enum cast. This reader must still advance
              // bytesRead for the payload it consumes.
              m_unknownValueReader.Read(
                streamReader, dataTypeValue, typeCode, outingProperties, valueEntries, ref bytesRead);
              break;
          }
        }
      }

      // The ValuesBox receives the lists as built here, including any entries the unknown reader
      // added.
      return new ValuesBox(carName,
        utcTime, utcDate, utcTimestamp,
        localTime, localDate, timeZone,
        softwareVersion, language, countryCode,
        unitSchemeFourCc,
        fastestLap,
        outingProperties,
        valueEntries);
    }
  }
}
