namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface IPixelAspectRatioBoxWriter : IBoxWriter<PixelAspectRatioBox>
	{
	}
}
