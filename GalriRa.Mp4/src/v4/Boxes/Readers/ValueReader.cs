/*
 * Base class for reading one typed value from a values box entry. The public Read checks that the
 * entry's type code is the one expected for its property and looks up that type's byte length. It
 * adds the length to the running byte count, then calls the subclass's Read with that length.
 */
using System;
using System.IO;
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Attributes;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Boxes.Readers
{
  public abstract class ValueReader<T> : IValueReader<T>
  {
    protected abstract T Read(
      [ValidatedNotNull]IStreamReader streamReader,
      int length);

    public T Read(
      IStreamReader streamReader,
      RecordingPropertyValue value,
      DataTypeCode typeCode,
      ref long bytesRead)
    {
      if (streamReader == null)
      {
        throw new ArgumentNullException(nameof(streamReader));
      }

      // A mismatch throws InvalidDataException before anything is read or counted.
      if (typeCode != Constants.ValueTypeCodes[value])
      {
        throw new InvalidDataException($"{typeCode} does not match the expected {nameof(DataTypeCode)} for {value}.");
      }

      var length =  Constants.TypeCodeLengths[typeCode];
      bytesRead += length;

      return Read(streamReader, length);
    }
  }
}
