using System;
using System.Collections.Generic;
using GalriRa.AnalysisEngine.MathInputs.Config;
using Qualefen.Data;
using JetBrains.Annotations;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.MathChannels
{
    /// <summary>
    /// <para>A <see cref="IChannel"/> whose data is calculated at runtime.</para>
    /// </summary>
    public interface IMathChannel : IChannel
    {
        /// <summary>
        /// Each input channel is paired with its input configuration.
        /// </summary>
        IReadOnlyList<(IChannel Channel, IChannelMathInputConfiguration Configuration)> Inputs { get; }

        /// <summary>
        /// Receives one measurement per input; a null result means no value at that point.
        /// </summary>
        Func<IMeasurement[], double?> MathCalculation { get; }

        bool IsCumulative { get; }

        /// <summary>
        /// If true then the result of the math eqn depends on the datum outing time-span. If false the math
        /// eqn result is insensitive to the datum time-span. Used to determine whether math ec needs to be
        /// recalculated if datum time-span changes.
        /// </summary>
        bool IsDatumDependent { get; }

        /// <summary>
        /// Counterpart of IsDatumDependent for analysis regions.
        /// </summary>
        bool IsRegionDependent { get; }
    }
}
