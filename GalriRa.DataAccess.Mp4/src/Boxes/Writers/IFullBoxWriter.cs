/*
 * Writer for full boxes that redeclares Write for the full-box type.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IFullBoxWriter<TFullBox> : IBoxWriter<TFullBox> where TFullBox : FullBox
	{
		void Write(IStreamWriter streamWriter, TFullBox box);
	}
}
