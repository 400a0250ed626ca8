namespace GalriRa.DataAccess.Mp4.Boxes.Writers
{
	public interface ICleanApertureBoxWriter : IBoxWriter<CleanApertureBox>
	{
	}
}
