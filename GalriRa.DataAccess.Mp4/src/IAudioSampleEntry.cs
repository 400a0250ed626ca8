/*
 * Declares an audio sample-entry contract and a factory delegate that defaults to two channels,
 * 16-bit samples and a 48000 sample rate.
 */
namespace GalriRa.DataAccess.Mp4
{
	/// <summary>
	/// The sampleRate default shifts 48000 left by 16 bits, so the rate sits in the upper half and
	/// the lower 16 bits are zero.
	/// </summary>
	public delegate IAudioSampleEntry AudioSampleEntryFactory(
		ushort dataReferenceIndex,
		ushort channelCount = 2,
		ushort sampleSize = 16,
		uint sampleRate = 48000u << 16);

	public interface IAudioSampleEntry : ISampleEntry
	{
		ushort ChannelCount { get; }
		ushort SampleSize { get; }
		uint SampleRate { get; }
	}
}
