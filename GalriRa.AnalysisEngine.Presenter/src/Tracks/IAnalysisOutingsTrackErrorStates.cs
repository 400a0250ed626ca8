using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Presenter.Tracks;

/// <summary>
/// A snapshot of the track error flags together with the two outings they refer to.
/// </summary>
public interface IAnalysisOutingsTrackErrorStates
{
    /// <summary>  
    /// Gets the states of the analysis context.  
    /// </summary>  
    AnalysisTrackErrorStates TrackErrorStates { get; }

    /// <summary>  
    /// Gets the datum outing.  
    /// </summary>  
    IOuting? DatumOuting { get; }

    /// <summary>  
    /// Gets the primary outing.  
    /// </summary>  
    IOuting? PrimaryOuting { get; }
}
