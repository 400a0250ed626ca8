using System;
using Qualefen.Data;
using JetBrains.Annotations;
using GalriRa.AnalysisEngine.MathInputs.Config;
using System.Collections.Generic;
using GalriRa.Tags.Schema;

namespace GalriRa.AnalysisEngine.MathChannels.Config
{
    /// <summary>
    /// Declarative definition of a math channel.
    /// </summary>
    public interface IMathChannelConfiguration
    {
        IReadOnlyList<IChannelMathInputConfiguration> Inputs { get; }

        /// <summary>
        /// The input that drives the timing of the result.
        /// </summary>
        string KeyInput { get; }

        UnitTag UnitTag { get; }

        QuantityTag QuantityTag { get; }

        InterpolationMode InterpolationMode { get; }

        Func<IMeasurement[], double?> MathFunction { get; }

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
