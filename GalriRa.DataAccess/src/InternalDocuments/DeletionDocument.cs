using GalriRa.Persistence.Documents;

namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// The fields every stored document shares, enough to find a user's documents in any collection
/// and delete them with their attachments.
/// </summary>
public class DeletionDocument
{
    public string Id { get; set; }

    public string UserId { get; set; }

    public DocumentType DocumentType { get; set; }
}
