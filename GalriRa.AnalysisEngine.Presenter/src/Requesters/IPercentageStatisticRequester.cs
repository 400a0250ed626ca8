namespace GalriRa.AnalysisEngine.Presenter.Requesters;

/// <summary>
/// A statistic requester whose value is a percentage.
/// </summary>
public interface IPercentageStatisticRequester : IStatisticRequester
{
}
