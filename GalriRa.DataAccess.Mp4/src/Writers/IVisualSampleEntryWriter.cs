/*
 * Writes visual sample entries, redeclaring the inherited Write with new.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IVisualSampleEntryWriter : ISampleEntryWriter<IVisualSampleEntry>
	{
		new void Write(IVisualSampleEntry sampleEntry, IStreamWriter streamWriter);
	}
}
