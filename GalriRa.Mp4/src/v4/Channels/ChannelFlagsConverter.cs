/*
 * Translates between a packed uint of channel flag bits and a list of separate ChannelFlags
 * values. ConvertTo tests only a fixed set of known flags, while ConvertFrom ORs together whatever
 * it is given, so bits outside that set are kept on the way in but dropped on the way out.
 */
using System;
using System.Collections.Generic;

namespace GalriRa.Mp4.v4.Channels
{
    /// <inheritdoc/>
    public class ChannelFlagsConverter : IChannelFlagsConverter
    {
        /// <summary>
        /// ConvertTo reports only these three flags; any other set bit in the packed value is
        /// ignored.
        /// </summary>
        private static readonly IEnumerable<ChannelFlags> s_flagsToCheckFor = new ChannelFlags[]
        {
            ChannelFlags.VisibleByDefault,
            ChannelFlags.LinearConversion,
            ChannelFlags.InterpolationPermitted,
        };

        /// <inheritdoc/>
        public IEnumerable<ChannelFlags> ConvertTo(uint value)
        {
            var flags = new List<ChannelFlags>();

            // A zero value skips the loop and yields an empty list, never a list containing None.
            if (value != 0)
            {
                var refValue = (ChannelFlags)value;
                foreach (var flag in s_flagsToCheckFor)
                {
                    bool containsFlag = (refValue & flag) == flag;

                    if (containsFlag)
                    {
                        flags.Add(flag);
                    }
                }
            }

            return flags;
        }

        /// <inheritdoc/>
        public uint ConvertFrom(IEnumerable<ChannelFlags> flags)
        {
            if (flags == null)
            {
                throw new ArgumentNullException(nameof(flags));
            }

            var result = ChannelFlags.None;

            foreach (var flag in flags)
            {
                // OR makes duplicate flags harmless, and an empty sequence returns the numeric
                // value of None.
                result |= flag;
            }

            return (uint)result;
        }
    }
}
