/*
 * Writes hint sample entries, redeclaring the inherited Write with new.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IHintSampleEntryWriter : ISampleEntryWriter<IHintSampleEntry>
	{
		new void Write(IHintSampleEntry sampleEntry, IStreamWriter streamWriter);
	}
}
