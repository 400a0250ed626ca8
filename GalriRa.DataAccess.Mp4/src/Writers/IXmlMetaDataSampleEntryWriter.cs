/*
 * Writes XML metadata sample entries, redeclaring the inherited Write with new.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface IXmlMetaDataSampleEntryWriter : ISampleEntryWriter<IXmlMetaDataSampleEntry>
	{
		new void Write(IXmlMetaDataSampleEntry sampleEntry, IStreamWriter streamWriter);
	}
}
