/*
 * Reverse-domain key strings used as metadata item names when reading and writing.
 */
namespace GalriRa.DataAccess.Mp4
{
	public static class QuickTimeMetadataKeys
	{
		public const string Displayname = "com.apple.quicktime.displayname";
		public const string Identifier = "com.apple.quicktime.content.identifier";
	}
}
