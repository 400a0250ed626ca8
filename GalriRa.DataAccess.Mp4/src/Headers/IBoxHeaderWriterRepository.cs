/*
 * Supplies the header writer for a given header kind.
 */
namespace GalriRa.DataAccess.Mp4.Headers
{
	public interface IBoxHeaderWriterRepository
	{
		IBoxHeaderWriter GetWriter(BoxHeaderType boxHeaderType);
	}
}
