/*
 * Writes one sample entry of type T to a stream writer.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Writers
{
	public interface ISampleEntryWriter<T> where T : ISampleEntry
	{
		void Write(T sampleEntry, IStreamWriter streamWriter);
	}
}
