namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// Creates the coded math channels that derive from a single input channel (datum, time delta,
    /// lap and track distance).
    /// </summary>
    public interface ISingleInputCodedMathChannelFactory : IMathChannelFactory
    {
    }
}
