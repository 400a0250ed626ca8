/*
 * Stored operation log document: last sync timestamp, the logged operations, and the logged
 * document type as an integer.
 */
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.InternalDocuments;

public class OperationLog : DocumentBase
{
    public long LastSyncTimeStamp { get; set; }

    public List<Operation> Operations { get; set; } = new();

    public int LoggedDocumentType { get; set; }
}
