/*
 * Represents a derived channel whose values come from other channels: a double-valued channel of
 * the maths type that carries its input channels, each paired with its configuration, and an
 * optional calculation over their measurements. The public constructor requires a calculation,
 * while the protected one leaves MathCalculation null.
 */
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class MathChannel : Channel, IMathChannel
    {
        /// <summary>
        /// Passed to the base channel as gain 1 and offset 0, alongside Double for both data types.
        /// </summary>
        private const double s_identityGain = 1d;
        private const double s_identityOffset = 0d;

        public MathChannel(
            string tag,
            UnitTag unitTag,
            TimeSpan interval,
            InterpolationMode interpolationMode,
            Func<IMeasurement[], double?> calculation,
            IReadOnlyList<(IChannel Channel, IChannelMathInputConfiguration Configuration)> inputs,
            bool isCumulative,
            bool isDatumDependent,
            bool isRegionDependent)
            : base(
                tag,
                DataType.Double,
                DataType.Double,
                s_identityGain,
                s_identityOffset,
                ChannelType.Maths,
                unitTag,
                interval,
                interpolationMode,
                1)
        {
            MathCalculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
            // When built by BaseMathChannelStore.GetChannel, this list holds one entry per vector
            // component, each repeating the vector's configuration.
            Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            IsCumulative = isCumulative;
            IsDatumDependent = isDatumDependent;
            IsRegionDependent = isRegionDependent;
        }

        protected MathChannel(
            string tag,
            UnitTag unitTag,
            TimeSpan interval,
            InterpolationMode interpolationMode,
            IReadOnlyList<(IChannel Channel, IChannelMathInputConfiguration Configuration)> inputs,
            bool isCumulative,
            bool isDatumDependent,
            bool isRegionDependent)
            : base(tag,
                DataType.Double,
                DataType.Double,
                s_identityGain,
                s_identityOffset,
                ChannelType.Maths,
                unitTag,
                interval,
                interpolationMode,
                1)
        {
            // The calculation is not set here, so a channel built through this constructor reports
            // MathCalculation as null.
            Inputs = inputs ?? throw new ArgumentNullException(nameof(inputs));
            IsCumulative = isCumulative;
            IsDatumDependent = isDatumDependent;
            IsRegionDependent = isRegionDependent;
        }

        public IReadOnlyList<(IChannel Channel, IChannelMathInputConfiguration Configuration)> Inputs { get; }

        /// <summary>
        /// Null only when the protected constructor was used; the public one throws on a null
        /// calculation.
        /// </summary>
        public Func<IMeasurement[], double?>? MathCalculation { get; }

        public bool IsCumulative { get; }

        public bool IsDatumDependent { get; }

        public bool IsRegionDependent { get; }
    }
}
