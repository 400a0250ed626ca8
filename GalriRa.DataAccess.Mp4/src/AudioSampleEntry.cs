using Qualefen.Extensions;

namespace GalriRa.DataAccess.Mp4
{
    /// <summary>
    /// Sample entry for audio tracks. The defaults apply when a caller gives only the data
    /// reference index: two channels of 16-bit samples at 48 kHz (48000 &lt;&lt; 16 in 16.16 fixed
    /// point).
    /// </summary>
    public class AudioSampleEntry : SampleEntry, IAudioSampleEntry
    {
        public AudioSampleEntry(ushort dataReferenceIndex, ushort channelCount = 2, ushort sampleSize = 16, uint sampleRate = 48000u << 16) : base(dataReferenceIndex)
        {
            ChannelCount = channelCount;
            SampleSize = sampleSize;
            SampleRate = sampleRate;
        }

        public ushort ChannelCount { get; }

        public ushort SampleSize { get; }

        public uint SampleRate { get; }
    }
}
