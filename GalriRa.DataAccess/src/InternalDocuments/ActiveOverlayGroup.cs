namespace GalriRa.DataAccess.InternalDocuments;

/// <summary>
/// Stored overlay group activation; Start and End are in ticks.
/// </summary>
public class ActiveOverlayGroup
{
    public long Start { get; set; }

    public long End { get; set; }

    public string Tag { get; set; }

    public int Version { get; set; }
}
