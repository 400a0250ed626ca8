/*
 * Converts a bit field channel between its stored and document forms, keeping the tag and raw data
 * type and translating each bit field through the bit field translator. On reading, the channel's
 * raw data type is passed down to every bit field, so their entry values get the matching integer
 * type. Writing needs no type, because each entry carries its own boxed value.
 */
using System;
using System.Linq;
using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translates a bit field channel to and from its stored form; entry values are typed by the
    /// channel's raw data type.
    /// </summary>
    public class BitFieldChannelTranslator : IBitFieldChannelTranslator
    {
        private readonly BitFieldChannelFactory m_bitFieldChannelFactory;
        private readonly IBitFieldTranslator m_bitFieldTranslator;

        public BitFieldChannelTranslator(BitFieldChannelFactory bitFieldChannelFactory, IBitFieldTranslator bitFieldTranslator)
        {
            m_bitFieldChannelFactory = bitFieldChannelFactory ?? throw new ArgumentNullException(nameof(bitFieldChannelFactory));
            m_bitFieldTranslator = bitFieldTranslator ?? throw new ArgumentNullException(nameof(bitFieldTranslator));
        }

        public IBitFieldChannel TranslateFrom(BitFieldChannel internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
                throw new ArgumentNullException(nameof(internalDocumentComponent));

            // A null stored bit field list becomes an empty list, so the factory is given a list
            // rather than null.
            var bitFields = (internalDocumentComponent.BitFields ?? new())
                .Select(b => m_bitFieldTranslator.TranslateFrom(b, internalDocumentComponent.RawDataType))
                .ToList();

            return m_bitFieldChannelFactory(internalDocumentComponent.Tag, internalDocumentComponent.RawDataType, bitFields);
        }

        public BitFieldChannel TranslateTo(IBitFieldChannel documentComponent)
        {
            if (documentComponent == null)
                throw new ArgumentNullException(nameof(documentComponent));

            return new BitFieldChannel
            {
                Tag = documentComponent.Tag,
                RawDataType = documentComponent.RawDataType,
                BitFields = documentComponent.BitFields.Values.Select(b => m_bitFieldTranslator.TranslateTo(b)).ToList(),
            };
        }
    }
}
