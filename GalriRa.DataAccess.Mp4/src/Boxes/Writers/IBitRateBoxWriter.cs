namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IBitRateBoxWriter : IBoxWriter<BitRateBox>
	{
	}
}
