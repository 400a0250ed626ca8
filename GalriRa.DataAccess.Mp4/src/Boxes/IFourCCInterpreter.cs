/*
 * Converts four-character box codes between their string form and their 32-bit unsigned form.
 */
namespace GalriRa.DataAccess.Mp4.Boxes
{
	public interface IFourCCInterpreter
	{
		string ConvertToString(uint rawFourCC);
		uint ConvertToUInt(string fourCC);
	}
}
