using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.AnalysisEngine.MathInputs.Config;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// Math channel with a single dependency on an input channel.
    /// </summary>
    public interface ISingleInputCodedMathChannel : ICodedMathChannel
    {
        /// <summary>
        /// Channel with is an input into this math algorithm.
        /// </summary>
        IChannel InputChannel { get; }

        /// <summary>
        /// Input configuration of this channels input.
        /// </summary>
        IChannelMathInputConfiguration InputConfiguration { get; }
    }
}
