using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using System;
using System.Data;
using System.Reflection;

namespace GalriRa.AnalysisEngine.MathChannels.Attributes
{
    /// <summary>
    /// Marks a method as a data generating function for a mathematics channel and allows specifying its metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class MathChannelAttribute : Attribute
    {
        /// <summary>
        /// Tag and unit are given by field name and resolved by reflection on ChannelTags and
        /// UnitTags, so nameof keeps them tied to the real fields.
        /// </summary>
        public MathChannelAttribute(string channelTagName, string unitTagName)
        {
            channelTagName.ThrowIfNullOrWhiteSpace(nameof(channelTagName));
            unitTagName.ThrowIfNullOrWhiteSpace(nameof(unitTagName));

            var channelTag = typeof(ChannelTags).GetField(channelTagName, BindingFlags.Static | BindingFlags.Public);
            var unitTag = typeof(UnitTags).GetField(unitTagName, BindingFlags.Static | BindingFlags.Public);

            // A name without a matching public static field fails when the attribute is read, not
            // at compile time.
            if (channelTag is null)
            {
                throw new ArgumentException($"{channelTagName} is not a valid field of ChannelTags.", nameof(channelTagName));
            }

            if (unitTag is null)
            {
                throw new ArgumentException($"{unitTagName} is not a valid field of UnitTags.", nameof(unitTagName));
            }

            // The cast throws if the field holds a value of another type.
            Tag = (ChannelTag)channelTag.GetValue(null)!;
            UnitTag = (UnitTag)unitTag.GetValue(null)!;
        }


        /// <summary>
        /// Gets the <see cref="ChannelTag"/>.
        /// </summary>
        public ChannelTag Tag { get; }

        /// <summary>
        /// Gets the <see cref="InterpolationMode"/>.
        /// </summary>
        public InterpolationMode InterpolationMode { get; set; } = InterpolationMode.Linear;

        /// <summary>
        /// Gets the <see cref="UnitTag"/>.
        /// </summary>
        public UnitTag UnitTag { get; }

        /// <summary>
        /// Indicates whether the channel has cumulative data. If true, adjacent datum regions must be calculated using new starting datum.
        /// </summary>
        public bool IsCumulative { get; set; } = false;

        /// <summary>
        /// Indicates whether the channel is datum dependent. If true, the channel cannot operate outside of a valid datum zero datum region without wasting compute resource.
        /// </summary>
        public bool IsDatumDependent { get; set; } = false;

        /// <summary>
        /// Indicates whether the channel is region dependent. If true, the channel cannot operate on unlabelled regions or partially labelled regions without wasting compute resource.
        /// </summary>
        public bool IsRegionDependent { get; set; } = false;
    }
}
