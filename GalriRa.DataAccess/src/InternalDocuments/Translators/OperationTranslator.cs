/*
 * Converts repository operations between the stored form and the IOperation model, which is built
 * through the injected factory delegate. The stored form keeps the entity id as text and the
 * action and timestamp as integers.
 */
using System;
using GalriRa.DataAccess.Documents;
using GalriRa.DataAccess.Services;
using GalriRa.Persistence.InternalDocuments.Translators;

namespace GalriRa.DataAccess.InternalDocuments.Translators
{
    /// <summary>
    /// Translate to and from an Operation object and an Operation Document object.
    /// </summary>
    public class OperationTranslator : IOperationTranslator
    {
        private readonly OperationFactory m_operationFactory;

        /// <summary>
        /// Create an OperationTranslator with the given services.
        /// </summary>
        /// <param name="operationFactory">A factory constructing new Operation objects.</param>
        public OperationTranslator(OperationFactory operationFactory)
        {
            m_operationFactory = operationFactory ?? throw new ArgumentNullException(nameof(operationFactory));
        }

        public IOperation TranslateFrom(Operation internalDocumentComponent)
        {
            if (internalDocumentComponent == null)
            {
                throw new ArgumentNullException(nameof(internalDocumentComponent));
            }

            // On read, the timestamp ticks are always marked Utc, and the integer action is cast
            // to RepositoryAction without a range check.
            return m_operationFactory(new Guid(internalDocumentComponent.EntityId),
                                      (RepositoryAction)internalDocumentComponent.Action,
                                      new DateTime(internalDocumentComponent.Timestamp, DateTimeKind.Utc));
        }

        public Operation TranslateTo(IOperation documentComponent)
        {
            if (documentComponent == null)
            {
                throw new ArgumentNullException(nameof(documentComponent));
            }
            
            // Guid.ToString writes the hyphenated form that new Guid accepts on read.
            // Timestamp.Ticks is taken without converting Kind, so a local time keeps its clock
            // value but reads back marked Utc.
            return new Operation()
                   {
                       EntityId  = documentComponent.EntityId.ToString(),
                       Action    = (int)documentComponent.Action,
                       Timestamp = documentComponent.Timestamp.Ticks
                   };
        }
    }
}
