using System;
using System.Collections.Generic;
using System.Linq;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.MathInputs.Config
{
    /// <summary>
    /// The <see cref="ChannelMathInputConfiguration"/> class specifies a channel, that may or may not be a neighbor
    /// or vector channel, that will be used as input to an <see cref="IChannelBlockMathFunction"/>.
    /// </summary>
    public class ChannelMathInputConfiguration : IChannelMathInputConfiguration
    {
        public ChannelMathInputConfiguration(
            string tag,
            bool isNeighbor = false,
            bool isVector = false,
            IEnumerable<string>? vectorComponentTags = null)
        {
            Tag = tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            IsNeighbor = isNeighbor;
            if (isVector)
            {
                // A vector input needs at least one component tag. Component tags given for a
                // non-vector input are still stored unchecked.
                if (vectorComponentTags is null || !vectorComponentTags.Any())
                {
                    throw new ArgumentException(
                        $"{nameof(vectorComponentTags)} must be provided when {nameof(isVector)} is true.",
                        nameof(vectorComponentTags));
                }
            }

            IsVector = isVector;
            // The enumerable is kept as supplied and not copied.
            VectorComponentTags = vectorComponentTags;
        }

        /// <summary>
        /// The tag identifying the channel that this configuration is intended for.
        /// </summary>
        public string Tag { get; }

        /// <summary>
        /// Is the channel going to be a neighbor channel?
        /// </summary>
        public bool IsNeighbor { get; }

        /// <summary>
        /// Is the channel going to be a vector channel?
        /// </summary>
        public bool IsVector { get; }

        /// <summary>
        /// If the channel is going to be a vector channel, these component tags identify the component channels.
        /// </summary>
        public IEnumerable<string>? VectorComponentTags { get; }
    }
}
