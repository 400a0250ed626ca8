/*
 * Builds a SingleInputCodedMathChannel after checking its arguments. It requires exactly one input
 * channel, takes the sampling interval from the key channel, and takes unit, interpolation mode,
 * the first input configuration and the datum and region flags from the math channel
 * configuration.
 */
using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;
using Qualefen.Extensions;
using System;
using System.Collections.Generic;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class SingleInputCodedMathChannelFactory : ISingleInputCodedMathChannelFactory
    {
        private const int s_inputIndex = 0;

        public IMathChannel Create(string tag, IOuting outing, IReadOnlyList<IChannel> inputChannels, IChannel? keyChannel,
            IMathChannelConfiguration mathChannelConfiguration)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            _ = outing ?? throw new ArgumentNullException(nameof(outing));
            _ = inputChannels ?? throw new ArgumentNullException(nameof(inputChannels));

            // The count check comes before the key channel and configuration checks, so a wrong
            // input count is reported first.
            if (inputChannels.Count != 1)
            {
                throw new ArgumentException("Must only contain a single input.", nameof(inputChannels));
            }

            _ = keyChannel ?? throw new ArgumentNullException(nameof(keyChannel));
            _ = mathChannelConfiguration ?? throw new ArgumentNullException(nameof(mathChannelConfiguration));

            // Index 0 pairs the only input channel with the first input configuration, so
            // mathChannelConfiguration.Inputs needs at least one entry. The configuration's
            // IsCumulative is not passed on; the channel constructor sets it to false.
            return new SingleInputCodedMathChannel(tag, mathChannelConfiguration.UnitTag, keyChannel.Interval,
                mathChannelConfiguration.InterpolationMode, inputChannels[s_inputIndex], mathChannelConfiguration.Inputs[s_inputIndex],
                outing, mathChannelConfiguration.IsDatumDependent, mathChannelConfiguration.IsRegionDependent);
        }
    }
}
