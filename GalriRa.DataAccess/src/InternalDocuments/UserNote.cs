/*
 * Stored note: its text and the id of the document it belongs to.
 */
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.InternalDocuments;

public class UserNote : DocumentBase
{
    public string AssociatedDocumentId { get; set; }

    public string Text { get; set; }
}
