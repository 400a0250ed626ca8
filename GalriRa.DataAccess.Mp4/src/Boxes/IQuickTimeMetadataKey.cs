/*
 * A metadata key: a numeric namespace paired with its string value.
 */
namespace GalriRa.DataAccess.Mp4.Boxes
{
	public interface IQuickTimeMetadataKey
	{
		uint KeyNamespace { get; }
		string Value { get; }
	}
}
