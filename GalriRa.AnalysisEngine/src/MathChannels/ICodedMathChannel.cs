using System.Linq;
using GalriRa.AnalysisEngine.MathInputs.Config;
using Qualefen.Data;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// <para>A <see cref="IChannel"/> whose data is calculated at runtime.</para>
    /// <para>The math algorithm is coded.</para>
    /// </summary>
    public interface ICodedMathChannel : IMathChannel
    {
        /// <summary>
        /// The outing from which input channels originate.
        /// </summary>
        IOuting ParentOuting { get; }
    }
}
