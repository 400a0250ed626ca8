/*
 * Kinds of box header that a writer can produce, chosen through IBoxHeaderWriterRepository.
 */
namespace GalriRa.DataAccess.Mp4.Headers
{
	public enum BoxHeaderType
	{
		Standard,
		Extended,
		Final
	}
}
