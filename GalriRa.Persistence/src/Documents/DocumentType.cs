/*
 * Stored document kinds, persisted by their int values, so member order matters.
 */
namespace GalriRa.Persistence.Documents
{
    public enum DocumentType
    {
        Outing,
        UserProfile,
        OperationLog,
        Track,
        CloudSyncMetadata,
        UserNote
    }
}
