/*
 * Converts between a serialized bit field document and the runtime bit field. Reading checks the
 * tag, mask, default entry and entry list in that order, then builds the mask as a value of the
 * calibrated type. It hands each entry and the default entry to the entry translator, and the
 * factory assembles the result. Writing widens the mask to ulong and maps entries through the same
 * entry translator. The mapping uses Enumerable.Select, so entries are translated only when the
 * document's Entries sequence is enumerated.
 */
namespace GalriRa.Mp4.v5.TelemetrySerializationDocuments.Translators
{
    using Qualefen.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Telemetry;

    /// <summary>Provides methods for translation of <see cref="IBitField{T}"/> to and from the serialization document</summary>
    public class BitFieldTranslator : IBitFieldTranslator
    {
        /// <summary>
        /// Builds the final bit field from the tag, typed mask, default entry and entry list.
        /// </summary>
        private readonly IBitFieldFactory m_bitFieldFactory;
        /// <summary>
        /// Translates single entries in both directions, so entry rules live outside this class.
        /// </summary>
        private readonly IBitFieldEntryTranslator m_bitFieldEntryTranslator;
        /// <summary>Initializes a new BitFieldTranslator instance</summary>
        public BitFieldTranslator(IBitFieldFactory bitFieldFactory, IBitFieldEntryTranslator bitFieldEntryTranslator)
        {
            // Both collaborators are required at construction, so the translate methods never
            // check them again.
            m_bitFieldFactory = bitFieldFactory ?? throw new ArgumentNullException(nameof(bitFieldFactory));
            m_bitFieldEntryTranslator = bitFieldEntryTranslator ?? throw new ArgumentNullException(nameof(bitFieldEntryTranslator));
        }
        /// <summary>Translates an <see cref="IBitField{T}"/> from its serialization representation</summary>
        /// <param name="serializationDocument">The serialization document to translate from</param>
        /// <param name="calibratedDataType">The serialized calibrated data type</param>
        /// <returns>The translated <see cref="IBitField{T}"/></returns>
        [ExcludeFromCodeCoverage]
        public IBitField TranslateFrom(BitField serializationDocument, NumericDataType calibratedDataType)
        {
            if (serializationDocument == null)
                throw new ArgumentNullException(nameof(serializationDocument));
            var partialTag = serializationDocument.Tag;
            // A null, empty or whitespace-only tag is rejected before any entry work is done.
            if (string.IsNullOrWhiteSpace(partialTag))
                throw new TelemetryDataDefinitionException("PartialTag must be valid.");
            // Declared dynamic so its runtime numeric type, chosen by calibratedDataType, drives
            // overload binding in CreateList, Add and Create below.
            dynamic mask;
            try
            {
                mask = calibratedDataType.Of<ulong>(serializationDocument.Mask);
            }
            catch (OverflowException ex)
            {
                // An overflow while building the mask becomes a definition error naming the
                // calibrated type, with the original exception kept as the inner one.
                throw new TelemetryDataDefinitionException($"{nameof(BitField.Mask)} must be a {calibratedDataType}.", ex);
            }
            // The default entry is checked here but translated only after all listed entries.
            var defaultEntry = serializationDocument.Default ?? throw new TelemetryDataDefinitionException("DefaultEntry must be present.");
            var entryDocuments = serializationDocument.Entries ?? throw new TelemetryDataDefinitionException("Entries must be present.");
            // The dynamic mask makes CreateList bind T to the mask's runtime type, so the list
            // element type matches the calibrated type. TryCount supplies the capacity.
            dynamic entries = CreateList(mask, entryDocuments.TryCount());
            foreach (var entry in entryDocuments)
                entries.Add((dynamic)m_bitFieldEntryTranslator.TranslateFrom(entry, calibratedDataType));
            // Create is also bound at runtime, so the overload is picked from the actual types of
            // the mask, default entry and list.
            return m_bitFieldFactory.Create(partialTag, mask, (dynamic)m_bitFieldEntryTranslator.TranslateFrom(defaultEntry, calibratedDataType), entries);
        }
        /// <summary>Translates <see cref="IBitField{T}"/> to its serialization representation</summary>
        /// <param name="obj">The object to translate</param>
        /// <returns>The translated serialization document</returns>
        public BitField TranslateTo(IBitField obj) => obj == null ? throw new ArgumentNullException(nameof(obj))
            : new BitField
            {
                Tag = obj.PartialTag,
                Mask = obj.Mask.ToUInt64(System.Globalization.CultureInfo.InvariantCulture),
                Default = m_bitFieldEntryTranslator.TranslateTo(obj.DefaultEntry),
                Entries = System.Linq.Enumerable.Select(obj.Entries, e => m_bitFieldEntryTranslator.TranslateTo(e))
            };
        /// <summary>
        /// The first argument is discarded and serves only to infer T from the mask.
        /// </summary>
        private static List<IBitFieldEntry<T>> CreateList<T>(T _, int capacity) where T : struct, IConvertible, IComparable<T>, IEquatable<T> => new List<IBitFieldEntry<T>>(capacity);
    }
}
