/*
 * Picks a periodic or aperiodic writer for one channel from its interval, and for periodic
 * channels tunes how gaps are filled. Files whose format info carries the elision name at a
 * version below the fixed version get a dropped-sample allowance that covers a two-second window.
 * In those files the speed channel also gets a leading-fill rule that zeroes low starting speeds.
 * Every other periodic channel allows one dropped sample and fills leading gaps with its first
 * value.
 */
using System;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels
{
    public class ChannelWriterFactory : IChannelWriterFactory
    {
        /// <summary>
        /// Identity: a gap before the first sample is filled with that first raw value.
        /// </summary>
        private static readonly Func<int, int> s_defaultLeadingFillValueCalculator = firstValue => firstValue;
        private static readonly Version s_sampleElisionFixedVersion = new Version(99, 0);
        private static readonly TimeSpan s_sampleElisionWindow = TimeSpan.FromSeconds(2);
        private static readonly string s_speedChannelTag = Constants.CreatePrefixedChannel("Speed");
        /// <summary>
        /// Compared against the scaled value (raw * Gain + Offset), not against the raw value.
        /// </summary>
        private const double s_sampleElisionJustLaunchedSpeedThreshold = 4;
        private const int s_defaultMaxDroppedSamples = 1;
        private const string s_sampleElisionVersionName = "PDR";
        private readonly PeriodicChannelWriterFactory m_periodicChannelWriterFactory;
        private readonly AperiodicChannelWriterFactory m_aperiodicChannelWriterFactory;

        public ChannelWriterFactory(
            PeriodicChannelWriterFactory periodicChannelWriterFactory,
            AperiodicChannelWriterFactory aperiodicChannelWriterFactory)
        {
            m_periodicChannelWriterFactory = periodicChannelWriterFactory
                ?? throw new ArgumentNullException(nameof(periodicChannelWriterFactory));
            m_aperiodicChannelWriterFactory = aperiodicChannelWriterFactory
                ?? throw new ArgumentNullException(nameof(aperiodicChannelWriterFactory));
        }
        public IChannelWriter Create(
            uint channelId,
            string channelName,
            int defaultValue,
            IChannel channel,
            IOuting outing,
            uint bufferSize)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(nameof(channel));
            }
            if (outing == null)
            {
                throw new ArgumentNullException(nameof(outing));
            }

            var interval = channel.Interval;
            // A zero or negative interval means the channel has no fixed rate, so it gets an
            // aperiodic writer.
            if (interval > TimeSpan.Zero)
            {
                var maxDroppedSamples = s_defaultMaxDroppedSamples;
                var leadingFillValueCalculator = s_defaultLeadingFillValueCalculator;

                var outingFileFormatInfo = outing.FileFormatInfo;
                // A null FileFormatInfo or a version string that fails to parse short-circuits the
                // check, and the defaults are kept.
                if (outingFileFormatInfo?.Name == s_sampleElisionVersionName
                    && Version.TryParse(outingFileFormatInfo.Version, out var outingFileFormatVersion)
                    && outingFileFormatVersion < s_sampleElisionFixedVersion)
                {
                    // Ceiling division of the window by the interval, which cannot divide by zero
                    // because the interval is positive here. With a 300 ms interval: (20,000,000 +
                    // 3,000,000 - 1) / 3,000,000 = 7 samples, since 6.67 rounds up.
                    maxDroppedSamples = (int)((s_sampleElisionWindow.Ticks + interval.Ticks - 1) / interval.Ticks);
                    if (channel.Tag == s_speedChannelTag)
                    {
                        // The leading fill becomes 0 when the first value scales below 4, and
                        // stays the first value otherwise. With gain 0.1 and offset 0, raw 30
                        // gives 3, which is below 4, so the fill is 0.
                        leadingFillValueCalculator = firstValue =>
                            firstValue * channel.Gain + channel.Offset < s_sampleElisionJustLaunchedSpeedThreshold
                                ? default : firstValue;
                    }
                }

                return m_periodicChannelWriterFactory.Invoke(channelId, channelName, defaultValue,
                    channel.Tag, interval, outing, bufferSize, maxDroppedSamples,
                    leadingFillValueCalculator);
            }
            else
            {
                return m_aperiodicChannelWriterFactory.Invoke(channelId, channelName, defaultValue,
                    channel.Tag, outing, bufferSize);
            }
        }
    }
}
