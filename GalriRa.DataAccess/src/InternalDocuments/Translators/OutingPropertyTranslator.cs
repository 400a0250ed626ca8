/*
 * Maps outing properties between the stored form, which keeps the value as a string, and the typed
 * IOutingProperty model. Reading first repairs two tags that older records may lack. It then asks
 * the value converter to parse the string into a typed value by its type tag, and passes that
 * value to the factory with the matching formatter from the same converter. Writing stores the
 * boxed value as a string alongside the tag values.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System.Linq;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translate to and from an OutingProperty object and an OutingProperty Document object.
    /// </summary>
    public class OutingPropertyTranslator : IOutingPropertyTranslator
    {
        private readonly IOutingPropertyFactory m_outingPropertyFactory;
        /// <summary>
        /// Both the parsing of stored strings and the formatter passed to the factory come from
        /// here, chosen by the same type tag.
        /// </summary>
        private readonly IOutingPropertyValueConverter m_outingPropertyValueTranslator;

        public OutingPropertyTranslator(IOutingPropertyFactory outingPropertyFactory,
                                        IOutingPropertyValueConverter outingPropertyValueTranslator)
        {
            m_outingPropertyFactory = outingPropertyFactory.ThrowIfNull(nameof(outingPropertyFactory));
            m_outingPropertyValueTranslator = outingPropertyValueTranslator.ThrowIfNull(nameof(outingPropertyValueTranslator));
        }

        public IOutingProperty TranslateFrom(OutingProperty internalDocumentComponent)
        {
            internalDocumentComponent.ThrowIfNull(nameof(internalDocumentComponent));

            /* OutingPropertyTypeTag used to be optional, make it required on retrieval */

            try
            {
                // Value is read only to see whether it throws InvalidOperationException. If it
                // does, the legacy tag is written into the passed object, which changes the
                // caller's instance. This must run before ParseToType and GetParserToString, since
                // both read the tag.
                _ = internalDocumentComponent.OutingPropertyTypeTag.Value;
            }
            catch(System.InvalidOperationException)
            {
                internalDocumentComponent.OutingPropertyTypeTag = new OutingPropertyTypeTag("com.qualefen.outingpropertytype.legacy");
            }

            /* QuantityTag used to be optional, look up the tag from the quantity if the tag wasn't saved */
            QuantityTag quantityTag = internalDocumentComponent.QuantityTag switch
            {
                null or { } when string.IsNullOrWhiteSpace(internalDocumentComponent.QuantityTag) =>
                    UnitsDatabase.ToQuantity.Where(q => q.Value == internalDocumentComponent.Quantity).First().Key,
                _ => new QuantityTag(internalDocumentComponent.QuantityTag)
            };

            // Before this, a null or whitespace stored quantity tag is replaced by the Key of the
            // first ToQuantity entry whose value equals the stored Quantity; First throws
            // InvalidOperationException if none match.
            var value = m_outingPropertyValueTranslator.ParseToType(internalDocumentComponent);

            // The value's run-time type closes the generic property (dynamic binding), so
            // TryGet<T> finds it under the type it was saved with; a null value stays an object.
            return value is null
                ? m_outingPropertyFactory.Create(
                    internalDocumentComponent.Tag,
                    value,
                    internalDocumentComponent.DataType,
                    internalDocumentComponent.OutingPropertyTypeTag,
                    quantityTag,
                    internalDocumentComponent.Version,
                    m_outingPropertyValueTranslator.GetParserToString(internalDocumentComponent.OutingPropertyTypeTag))
                : (IOutingProperty)m_outingPropertyFactory.Create(
                    internalDocumentComponent.Tag,
                    (dynamic)value,
                    internalDocumentComponent.DataType,
                    internalDocumentComponent.OutingPropertyTypeTag,
                    quantityTag,
                    internalDocumentComponent.Version,
                    m_outingPropertyValueTranslator.GetParserToString(internalDocumentComponent.OutingPropertyTypeTag));
        }

        public OutingProperty TranslateTo(IOutingProperty documentComponent)
        {
            documentComponent.ThrowIfNull(nameof(documentComponent));

            // The type and quantity tags are saved alongside the string value, so the next read
            // can choose the same parser and formatter.
            return new OutingProperty()
            {
                Tag = documentComponent.Tag,
                Value = documentComponent.GetBoxedValueAsString(),
                DataType = documentComponent.DataType,
                OutingPropertyTypeTag = documentComponent.OutingPropertyTypeTag,
                QuantityTag = documentComponent.QuantityTag.Value,
                Version = documentComponent.Version
            };
        }
    }
}
