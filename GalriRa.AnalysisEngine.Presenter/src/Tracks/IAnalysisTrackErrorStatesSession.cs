using Qualefen.Data;
using GalriRa.AnalysisEngine.Providers;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Presenter.Tracks;

/// <summary>
/// Represents a session that updates the states of the current analysis context.
/// </summary>
public interface IAnalysisTrackErrorStatesSession
{
    /// <summary>  
    /// Gets the `IReadOnlyNotifiableValue` of error states of primary and datum outing.  
    /// </summary>  
    IReadOnlyNotifiableValue<IAnalysisOutingsTrackErrorStates> OutingsTrackErrorStates { get; }

    /// <summary>  
    /// Updates the states of the current analysis context.  
    /// </summary>  
    /// <param name="primaryOuting"> The primary outing. </param>  
    /// <param name="datumOuting"> The datum outing. </param>  
    /// <param name="primaryOutingDataProvider"> The provider of the primary outing. It has an area and a track. </param>  
    /// <param name="datumOutingDataProvider"> The provider of the datum outing. It has an area and a track. </param>  
    /// <param name="failedToFindPrimaryTrack"> A value indicating whether the given track for the primary outing was
    /// not found. </param>
    /// <param name="failedToFindDatumTrack"> A value indicating whether the given track for the datum outing was
    /// not found. </param>
    /// <param name="analysisTimeRegionCalculationMode">
    /// The mode of the time region calculation.
    /// * `CompetitionTime`: could calculate the time region only from available time data.
    /// * `Position`: could also consider position data to calculate the time region.
    /// </param>
    void Update(
        IOuting? primaryOuting,
        IOuting? datumOuting,
        IOutingDataProvider? primaryOutingDataProvider,
        IOutingDataProvider? datumOutingDataProvider,
        bool failedToFindPrimaryTrack,
        bool failedToFindDatumTrack,
        AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode
    );

    /// <summary>  
    /// Updates the states related to the primary outing.
    /// </summary>  
    /// <param name="outing"> The primary outing. </param>  
    /// <param name="outingDataProvider"> The provider of the primary outing. It has an area and a track. </param>  
    /// <param name="failedToFindPrimaryTrack"> A value indicating whether the given track for the primary outing was
    /// not found. </param>
    /// <param name="analysisTimeRegionCalculationMode">
    /// The mode of the time region calculation.
    /// * `CompetitionTime`: could calculate the time region only from available time data.
    /// * `Position`: could also consider position data to calculate the time region.
    /// </param>
    void UpdatePrimaryStates(
        IOuting? outing,
        IOutingDataProvider? outingDataProvider,
        bool failedToFindPrimaryTrack,
        AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode
    );

    /// <summary>  
    /// Updates the states related to the datum outing.
    /// </summary>  
    /// <param name="outing"> The datum outing. </param>  
    /// <param name="outingDataProvider"> The provider of the datum outing. It has an area and a track. </param>  
    /// <param name="failedToFindDatumTrack"> A value indicating whether the given track for the datum outing was
    /// not found. </param>
    /// <param name="analysisTimeRegionCalculationMode">
    /// The mode of the time region calculation.
    /// * `CompetitionTime`: could calculate the time region only from available time data.
    /// * `Position`: could also consider position data to calculate the time region.
    /// </param>
    void UpdateDatumStates(
        IOuting? outing,
        IOutingDataProvider? outingDataProvider,
        bool failedToFindDatumTrack,
        AnalysisTimeRegionCalculationMode analysisTimeRegionCalculationMode
    );

    /// <summary>  
    /// Clears the states related to the primary outing.  
    /// </summary>  
    void ClearPrimaryStates();
	
    /// <summary>  
    /// Clears the states related to the datum outing.   
    /// </summary>  
    void ClearDatumStates();
	
    /// <summary>  
    /// Clears both states; the primary and datum states.   
    /// </summary>  
    void ClearStates();
}
