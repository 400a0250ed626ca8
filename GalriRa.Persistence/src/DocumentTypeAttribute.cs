/*
 * Lets an interface be tagged with exactly one DocumentType value; subinterfaces do not inherit
 * the tag.
 */
using GalriRa.Persistence.Documents;
using System;

namespace GalriRa.Persistence
{
    [AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
    public sealed class DocumentTypeAttribute : Attribute
    {
        public DocumentTypeAttribute(DocumentType documentType)
        {
            DocumentType = documentType;
        }

        public DocumentType DocumentType { get; }
    }
}
