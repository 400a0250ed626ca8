using GalriRa.DataAccess.Data;

namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// Defines a block of evenly spaced samples of a math channel, calculated rather than read from a file.
    /// </summary>
    public interface IPeriodicMathChannelBlock : IPeriodicChannelBlock
    {
    }
}
