/*
 * Writes audio sample entries, redeclaring the inherited Write with new.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IAudioSampleEntryWriter : ISampleEntryWriter<IAudioSampleEntry>
	{
		new void Write(IAudioSampleEntry sampleEntry, IStreamWriter streamWriter);
	}
}
