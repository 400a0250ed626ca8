/*
 * Recovers recording metadata from an MP4 file. It validates the file to locate its outing
 * properties box, then reads that box through a stream reader opened on the file's stream and
 * pulls out the outing id property. A non-default id is handed to the injected factory, which
 * builds the IRecordingMetadata. The reader holds no per-call state in its fields.
 */
using System.IO;
using System;
using Qualefen.Logging;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5;
using GalriRa.Mp4.v5.Boxes.Readers;
using Autofac.Features.OwnedInstances;
using Qualefen.Attributes;
using Qualefen.Exceptions;
using Qualefen.Extensions;
using Qualefen.IO;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;

namespace GalriRa.Mp4.Outings
{
  public class OutingPropertyRecordingMetadataReader : IOutingPropertyRecordingMetadataReader
  {
    private readonly IGalriRaFileValidator m_validator;
    private readonly IOutingPropertiesBoxReader m_outingPropertiesBoxReader;
    private readonly StreamReaderFactory m_streamReaderFactory;
    private readonly Func<Guid, IRecordingMetadata> m_recordingMetadataFactory;

    public OutingPropertyRecordingMetadataReader(
      [ValidatedNotNull]IGalriRaFileValidator validator,
      [ValidatedNotNull]IOutingPropertiesBoxReader outingPropertiesBoxReader,
      [ValidatedNotNull]StreamReaderFactory streamReaderFactory,
      [ValidatedNotNull]Func<Guid, IRecordingMetadata> recordingMetadataFactory)
    {
      m_validator = validator.ThrowIfNull(nameof(validator));
      m_outingPropertiesBoxReader = outingPropertiesBoxReader.ThrowIfNull(nameof(outingPropertiesBoxReader));
      m_streamReaderFactory = streamReaderFactory.ThrowIfNull(nameof(streamReaderFactory));
      m_recordingMetadataFactory = recordingMetadataFactory.ThrowIfNull(nameof(recordingMetadataFactory));
    }

    public bool TryRead([ValidatedNotNull]IMp4File mp4File, out IRecordingMetadata recordingMetadata)
    {
      mp4File.ThrowIfNull(nameof(mp4File));

      recordingMetadata = null;
      // Validation is the only source of the outing properties box location, and its other out
      // results are discarded. A file that fails validation yields false with the metadata left
      // null.
      if (!m_validator.Validate(
        mp4File,
        out _,
        out BoxMetadata outingPropertiesBoxMetadata,
        out _,
        out _,
        out _,
        out _))
      {
        return false;
      }

      // The reader comes back as an Autofac owned instance, so disposing it at the end of the
      // block releases the reader and its dependencies. The file stream itself is passed in, not
      // opened here.
      using (var owned = m_streamReaderFactory(mp4File.FileStream, false))
      {
        IStreamReader reader = owned.Value;
        Guid outingId = m_outingPropertiesBoxReader
          .Read(outingPropertiesBoxMetadata, reader)
          .ExtractValueOrDefault<Guid>("com.qualefen.outingproperty.outing.id");

        // A missing id extracts as the Guid default. In that case no factory call is made and the
        // method returns false.
        if (outingId != default)
        {
          recordingMetadata = m_recordingMetadataFactory(outingId);
        }

        // True only when the factory returned a non-null object for the id.
        return recordingMetadata != null;
      }
    }
  }
}
