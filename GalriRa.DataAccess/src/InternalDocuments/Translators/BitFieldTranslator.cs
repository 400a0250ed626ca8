/*
 * Converts a bit field between its stored and document forms: the tag is copied, and the default
 * entry and every further entry go through the entry translator. Reading needs the channel's data
 * type, which it passes unchanged to each entry, so all entries of one field share one integer
 * type.
 */
using System;
using System.Linq;
using GalriRa.DataAccess.Documents;
using Qualefen.Data;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    public class BitFieldTranslator : IBitFieldTranslator
    {
        private readonly Documents.BitFieldFactory m_bitFieldFactory;
        private readonly IBitFieldEntryTranslator m_bitFieldEntryTranslator;

        public BitFieldTranslator(Documents.BitFieldFactory bitFieldFactory, IBitFieldEntryTranslator bitFieldEntryTranslator)
        {
            m_bitFieldFactory = bitFieldFactory ?? throw new ArgumentNullException(nameof(bitFieldFactory));
            m_bitFieldEntryTranslator = bitFieldEntryTranslator ?? throw new ArgumentNullException(nameof(bitFieldEntryTranslator));
        }

        public Documents.IBitField TranslateFrom(BitField internalDocumentComponent, DataType dataType)
        {
            if (internalDocumentComponent == null)
                throw new ArgumentNullException(nameof(internalDocumentComponent));

            // The default entry gets no null check here; BitFieldEntryTranslator rejects a null
            // entry with ArgumentNullException, while a null entry list becomes empty.
            return m_bitFieldFactory(
                internalDocumentComponent.Tag,
                m_bitFieldEntryTranslator.TranslateFrom(internalDocumentComponent.DefaultEntry, dataType),
                (internalDocumentComponent.BitFieldEntries ?? new()).Select(e => m_bitFieldEntryTranslator.TranslateFrom(e, dataType)).ToList());
        }

        public BitField TranslateTo(Documents.IBitField documentComponent)
        {
            if (documentComponent == null)
                throw new ArgumentNullException(nameof(documentComponent));

            return new BitField
            {
                Tag = documentComponent.Tag,
                DefaultEntry = m_bitFieldEntryTranslator.TranslateTo(documentComponent.DefaultEntry),
                BitFieldEntries = documentComponent.BitFieldEntries.Select(e => m_bitFieldEntryTranslator.TranslateTo(e)).ToList(),
            };
        }
    }
}
