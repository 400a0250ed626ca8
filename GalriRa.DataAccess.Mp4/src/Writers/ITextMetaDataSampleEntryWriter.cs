/*
 * Writes text metadata sample entries, redeclaring the inherited Write with new.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface ITextMetaDataSampleEntryWriter : ISampleEntryWriter<ITextMetaDataSampleEntry>
	{
		new void Write(ITextMetaDataSampleEntry sampleEntry, IStreamWriter streamWriter);
	}
}
