/*
 * Standard header writer with overloads that take the code as a number or a string, plus a 32-bit
 * box size.
 */
using Qualefen.IO;

namespace GalriRa.DataAccess.Mp4.Headers
{
	public interface IStandardHeaderWriter : IBoxHeaderWriter
	{
		void Write(uint fourCC, uint boxSize, IStreamWriter streamWriter);
		void Write(string fourCC, uint boxSize, IStreamWriter streamWriter);
	}
}
