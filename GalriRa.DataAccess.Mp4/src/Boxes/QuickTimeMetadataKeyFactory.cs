/*
 * Builds a metadata key from its namespace and its raw key bytes.
 */
namespace GalriRa.DataAccess.Mp4.Boxes
{
	public delegate IQuickTimeMetadataKey QuickTimeMetadataKeyFactory(
		uint keyNamespace,
		byte[] keyValue);
}
