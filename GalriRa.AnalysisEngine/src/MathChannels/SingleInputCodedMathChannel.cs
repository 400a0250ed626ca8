/*
 * A math channel with exactly one input. The input channel and its configuration go to the
 * MathChannel base as a one-item input list and are also exposed directly, with the parent outing.
 * Cumulative is fixed at false; datum and region dependence come from the caller.
 */
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Logging;
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class SingleInputCodedMathChannel : MathChannel, ISingleInputCodedMathChannel
    {
        public SingleInputCodedMathChannel(string tag, UnitTag unitTag, TimeSpan interval, InterpolationMode interpolationMode,
            IChannel inputChannel, IChannelMathInputConfiguration inputConfiguration, IOuting parentOuting, bool isDatumDependent, bool isRegionDependent)
            : base(tag, unitTag, interval, interpolationMode, new List<(IChannel channel, IChannelMathInputConfiguration inputConfiguration)>
            {
                (inputChannel, inputConfiguration)
            }, isCumulative: false, isDatumDependent, isRegionDependent)
        {
            // These checks run after the base constructor has already been given the same values.
            InputChannel = inputChannel ?? throw new ArgumentNullException(nameof(inputChannel));
            InputConfiguration = inputConfiguration ?? throw new ArgumentNullException(nameof(inputConfiguration));
            ParentOuting = parentOuting ?? throw new ArgumentNullException(nameof(parentOuting));
        }

        public IChannel InputChannel { get; }

        public IChannelMathInputConfiguration InputConfiguration { get; }

        public IOuting ParentOuting { get; }
    }
}
