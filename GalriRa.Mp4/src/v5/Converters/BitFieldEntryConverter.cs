/*
 * Converts a telemetry bit-field entry holding a TCalibratedValue into a storage entry tagged with
 * the bit-field tag, a dot and the entry's partial tag. A single instance therefore serves exactly
 * one value type.
 */
using System;
using Qualefen.Extensions;
using GalriRa.DataAccess.Documents;
using GalriRa.Mp4.v5.Telemetry;
using IBitFieldEntryFactory = GalriRa.DataAccess.Documents.IBitFieldEntryFactory;

namespace GalriRa.Mp4.v5.Converters
{
	public class BitFieldEntryConverter<TCalibratedValue> : IBitFieldEntryConverter<TCalibratedValue>
		where TCalibratedValue : struct, IEquatable<TCalibratedValue>, IComparable<TCalibratedValue>, IConvertible
	{
		private readonly IBitFieldEntryFactory m_bitFieldEntryDocumentFactory;

		public BitFieldEntryConverter(IBitFieldEntryFactory bitFieldEntryDocumentFactory)
		{
			m_bitFieldEntryDocumentFactory = bitFieldEntryDocumentFactory.ThrowIfNull(nameof(bitFieldEntryDocumentFactory));
		}

		public GalriRa.DataAccess.Documents.IBitFieldEntry Convert(string bitFieldTag, GalriRa.Mp4.v5.Telemetry.IBitFieldEntry bitFieldEntry)
		{
			// A null entry or one of another value type fails this pattern match and returns null
			// rather than throwing, so only the typed overload rejects a null entry.
			if (!(bitFieldEntry is GalriRa.Mp4.v5.Telemetry.IBitFieldEntry<TCalibratedValue> typedEntry)) return null;
			return Convert(bitFieldTag, typedEntry);
		}

		public GalriRa.DataAccess.Documents.IBitFieldEntry Convert(string bitFieldTag, GalriRa.Mp4.v5.Telemetry.IBitFieldEntry<TCalibratedValue> bitFieldEntry)
		{
			// The tag is validated only here, so both overloads reject a blank tag whenever an
			// entry of the matching type is passed.
			bitFieldTag.ThrowIfNullOrWhiteSpace(nameof(bitFieldTag));
			bitFieldEntry.ThrowIfNull(nameof(bitFieldEntry));

			return m_bitFieldEntryDocumentFactory.Create(
				tag: $@"{bitFieldTag}.{bitFieldEntry.PartialTag}",
				value: bitFieldEntry.Value);
		}
	}
}
