/*
 * Translates between the stored list of outing properties and the document's outing-property
 * collection, one property at a time, through a single shared property translator. Both directions
 * throw on null input. Reading builds a new collection from the factory and logs duplicates
 * instead of failing.
 */
namespace GalriRa.DataAccess.InternalDocuments.Translators.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalriRa.DataAccess.Documents.Collections;
    using Qualefen.Logging;

    public class OutingPropertiesTranslator : IOutingPropertiesTranslator
    {
        private readonly IOutingPropertyTranslator m_outingPropertyTranslator;
        private readonly Func<IOutingProperties> m_outingPropertiesFactory;
        /// <summary>
        /// Resolved only when the first duplicate warning is logged.
        /// </summary>
        private readonly Lazy<ILogger> m_logger;

        public OutingPropertiesTranslator(
            IOutingPropertyTranslator outingPropertyTranslator,
            Func<IOutingProperties> outingPropertiesFactory,
            Lazy<ILogger> logger)
        {
            m_outingPropertyTranslator = outingPropertyTranslator ?? throw new ArgumentNullException(nameof(outingPropertyTranslator));
            m_outingPropertiesFactory = outingPropertiesFactory ?? throw new ArgumentNullException(nameof(outingPropertiesFactory));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public List<OutingProperty> TranslateTo(IOutingProperties documentComponent)
        {
            if(documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }

            // Each value is translated, in the collection's enumeration order, into a new list.
            return documentComponent.Values.Select(p => m_outingPropertyTranslator.TranslateTo(p)).ToList();
        }

        public IOutingProperties TranslateFrom(List<OutingProperty> internalDocumentComponent)
        {
            if(internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            var outingProperties = m_outingPropertiesFactory();

            // Translation is lazy, so each property is converted just before its TryAdd. A false
            // result logs a warning with the tag, and the loop continues.
            foreach(var outingProperty in internalDocumentComponent.Select(p => m_outingPropertyTranslator.TranslateFrom(p)))
            {
                if(!outingProperties.TryAdd(outingProperty))
                {
                    m_logger.Value.Log(LogSeverity.Warning, $"Tried to add duplicate {nameof(Documents.IOutingProperty)} with tag '{outingProperty.Tag}'.");
                }
            }

            return outingProperties;
        }
    }
}
