/*
 * Gives access to an object's collection of attachments, keyed by name.
 */
using GalriRa.Persistence.Documents;

namespace GalriRa.Persistence
{
    public interface IHasAttachments
    {
        IAttachmentsCollection Attachments { get; }
    }
}
