namespace GalriRa.DataAccess.Mp4.Boxes.Readers
{
	public interface IQuickTimeMetadataItemKeysBoxReader : IFullBoxReader<QuickTimeMetadataItemKeysBox>
	{
	}
}
