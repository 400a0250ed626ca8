/*
 * Builds a storage bit-field document from a telemetry bit field. The document is tagged with the
 * channel tag and the field's partial tag joined by a dot. One entry converter, picked by the
 * value type of the default entry, converts both the default entry and every other entry under
 * that tag. If the repository has no converter for that type, a warning is logged and null is
 * returned.
 */
using System.Linq;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using BitFieldFactory = GalriRa.DataAccess.Documents.BitFieldFactory;

namespace GalriRa.Mp4.v5.Converters
{
	public class BitFieldConverter : IBitFieldConverter
	{
		private readonly BitFieldFactory m_bitFieldDocumentFactory;
		private readonly IBitFieldEntryConverterRepository m_bitFieldEntryConverterRepository;
		private readonly Lazy<ILogger> m_logger;

		public BitFieldConverter(
			BitFieldFactory bitFieldDocumentFactory,
			IBitFieldEntryConverterRepository bitFieldEntryConverterRepository,
			Lazy<ILogger> logger)
		{
			m_bitFieldDocumentFactory = bitFieldDocumentFactory.ThrowIfNull(nameof(bitFieldDocumentFactory));
			m_bitFieldEntryConverterRepository = bitFieldEntryConverterRepository.ThrowIfNull(nameof(bitFieldEntryConverterRepository));
			m_logger = logger.ThrowIfNull(nameof(logger));
		}

		public GalriRa.DataAccess.Documents.IBitField Convert(string bitFieldChannelTag, GalriRa.Mp4.v5.Telemetry.IBitField bitField)
		{
			bitField.ThrowIfNull(nameof(bitField));

			// For channel tag "Engine" and partial tag "Flags" this gives "Engine.Flags", which
			// then prefixes each entry's tag.
			var bitFieldTag = $@"{bitFieldChannelTag}.{bitField.PartialTag}";

			if (!m_bitFieldEntryConverterRepository.TryGet(bitField.DefaultEntry.EntryType, out var converter))
			{
				m_logger.Value.Log(LogSeverity.Warning, $"Unable to retrieve converter for {nameof(bitField.DefaultEntry)} having the underlying type of {bitField.DefaultEntry.EntryType}");
				return null;
			}

			// All entries use the converter chosen from the default entry's type. With
			// BitFieldEntryConverter, an entry of another value type yields null in the list.
			return m_bitFieldDocumentFactory.Invoke(
				tag: bitFieldTag,
				defaultEntry: converter.Convert(bitFieldTag, bitField.DefaultEntry),
				bitFieldEntries: bitField.Entries.Select(entry => converter.Convert(bitFieldTag, entry)).ToList());
		}
	}
}
