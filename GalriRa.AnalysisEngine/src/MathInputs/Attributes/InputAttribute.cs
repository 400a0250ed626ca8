using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalriRa.AnalysisEngine.Data;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.MathInputs.Attributes
{
    /// <summary>
    /// An <see cref="Attribute"/> used to define an input to a function that will be used as part of a
    /// <see cref="GalriRa.AnalysisEngine.MathChannels.IMathChannelBlock"/>'s <see cref="IChannelBlockMathFunction"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class InputAttribute : Attribute
    {
        /// <summary>
        /// channelTagName must name a public static field of ChannelTags. Anything else throws when
        /// the attribute is constructed, which happens when it is read through reflection.
        /// </summary>
        public InputAttribute(string channelTagName)
        {
            channelTagName.ThrowIfNullOrWhiteSpace(nameof(channelTagName));
            var field = typeof(ChannelTags).GetField(channelTagName, BindingFlags.Static | BindingFlags.Public);
            if (field is null)
            {
                throw new ArgumentException($"{channelTagName} is not a valid field of ChannelTags.", nameof(channelTagName));
            }

            // The field is assumed to hold a ChannelTag, and any other type makes this cast throw.
            Tag = (ChannelTag)field.GetValue(null)!;
        }

        /// <summary>
        /// Lets derived attributes set Tag themselves without a ChannelTags field lookup.
        /// </summary>
        protected InputAttribute()
        {
        }

        /// <summary>
        /// Gets the <see cref="ChannelTag"/> for this input.
        /// </summary>
        public ChannelTag Tag { get; protected set; }

        /// <summary>
        /// Gets whether this input is part of the key - input or neighbor that defines validity of the
        /// function block and whether it is calculated for each time in a lap or only at certain events.
        /// </summary>
        public bool IsKey { get; set; }

        /// <summary>
        /// Gets whether this input is a neighbor - defines a function that is valid for a specific time duration
        /// before and after some defined event.
        /// </summary>
        public bool IsNeighbor { get; set; }
    }

    /// <summary>
    /// An <see cref="Attribute"/> used to define a vector input to a function that will be used as part of a
    /// <see cref="GalriRa.AnalysisEngine.MathChannels.IMathChannelBlock"/>'s <see cref="IChannelBlockMathFunction"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class VectorInputAttribute : InputAttribute
    {
        /// <summary>
        /// Initializes a new instance of <see cref="VectorInputAttribute"/>.
        /// </summary>
        /// <param name="standardVectorChannelName">The <see cref="StandardVectorChannels"/> property name
        /// representing the vector track.</param>
        /// <param name="keyComponentName">For vector components, the name of the <see cref="ChannelTag"/> component
        /// that must be present (or blockified after calculation) <see cref="IChannelBlockMathFunction"/> is
        /// executed.</param>
        public VectorInputAttribute(string standardVectorChannelName, string? keyComponentName = null)
        {
            standardVectorChannelName.ThrowIfNullOrWhiteSpace(nameof(standardVectorChannelName));
            // The property must be public and static and must return a (ChannelTag,
            // IEnumerable<ChannelTag>) tuple, or the cast below throws.
            var trackProperty = typeof(StandardVectorChannels).GetProperty(standardVectorChannelName,
                BindingFlags.Static | BindingFlags.Public);
            if (trackProperty is null)
            {
                throw new ArgumentException($"{standardVectorChannelName} is not a valid property of StandardVectorChannels.", 
                    nameof(standardVectorChannelName));
            }

            (ChannelTag vectorTag, IEnumerable<ChannelTag> vectorChannels) = 
                ((ChannelTag Tag, IEnumerable<ChannelTag> Components))trackProperty.GetValue(null)!;
            Tag = vectorTag;
            // Copied into an array so the components are enumerated once and fixed at
            // construction.
            ComponentTags = vectorChannels.ToArray();
            // A null or blank key component leaves KeyComponent null.
            if (!string.IsNullOrWhiteSpace(keyComponentName))
            {
                var keyComponentField = typeof(ChannelTags).GetField(keyComponentName,
                    BindingFlags.Static | BindingFlags.Public);
                if (keyComponentField is null)
                {
                    throw new ArgumentException($"{keyComponentName} is not a valid field of ChannelTags.",
                        nameof(keyComponentName));
                }

                KeyComponent = (ChannelTag)keyComponentField.GetValue(null)!;
            }
        }

        /// <summary>
        /// The component channel <see cref="ChannelTag"/>s of the vector.
        /// </summary>
        public ChannelTag[] ComponentTags { get; }

        /// <summary>
        /// For vector components, the name of the <see cref="ChannelTag"/> component that must be present (or
        /// blockified after calculation) <see cref="IChannelBlockMathFunction"/> is executed.
        /// </summary>
        public ChannelTag? KeyComponent { get; }
    }
}
