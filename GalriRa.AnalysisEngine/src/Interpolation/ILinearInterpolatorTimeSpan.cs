namespace GalriRa.AnalysisEngine.Interpolation
{
    /// <summary>
    /// Interpolates TimeSpan values linearly.
    /// </summary>
    public interface ILinearInterpolatorTimeSpan : IInterpolator
    {
    }
}
