namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored log entry; Action is the RepositoryAction value and Timestamp UTC ticks.
/// </summary>
public class Operation
{
    public string EntityId { get; set; }

    public int Action { get; set; }

    public long Timestamp { get; set; }
}
