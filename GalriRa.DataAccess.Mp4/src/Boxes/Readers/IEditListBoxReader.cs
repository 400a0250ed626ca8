namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IEditListBoxReader : IFullBoxReader<EditListBox>
	{
	}
}
