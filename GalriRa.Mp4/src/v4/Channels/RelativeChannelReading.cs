using System;
using Qualefen.Extensions;
using Qualefen.IO;

namespace GalriRa.Mp4.v4.Channels
{
    public class RelativeChannelReading : ChannelReading
    {
        private const bool s_alwaysValid = true;
        /// <summary>
        /// 2^31 is the boundary where an unsigned delta stops being a positive int.
        /// </summary>
        private const uint s_maximumTimestampOffsetInTicks = int.MaxValue + 1u; // 0x80000000;

        public const long SizeOfTimestampOffsetInBytes = 4;

        public RelativeChannelReading(int channelId, int value)
            : base(channelId, s_alwaysValid)
        {
            Value = value;
        }

        public void Read(IStreamReader reader, TimeSpan lastTimestamp)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            Timestamp = ReadTimestamp(reader, lastTimestamp);
        }

        internal static TimeSpan ReadTimestamp(IStreamReader reader, TimeSpan lastTimestamp)
        {
            // For this type of reading, timestamps are difference encoded.
            // But we have to be careful to deal correctly with the -ve numbers.
            var timestampDelta = reader.ReadUnsignedInt();
            TimeSpan timestampDeltaTimeSpan;
            if (timestampDelta < s_maximumTimestampOffsetInTicks)
            {
                // Safe, can cast how we want.
                timestampDeltaTimeSpan = TimeSpan.FromTicks((long)timestampDelta);
            }
            else
            {
                // We know the number is too large to be a +ve.
                // So we have to cast it to an int to get the same -ve value.
                timestampDeltaTimeSpan = TimeSpan.FromTicks((int)timestampDelta);
            }

            return lastTimestamp + timestampDeltaTimeSpan;
        }
    }
}
