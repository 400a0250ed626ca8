/*
 * Plain attachment data kept in a storage document's AttachmentsV2 list.
 */
namespace GalriRa.Persistence.InternalDocuments
{
	public class Attachment
	{
        public string Name { get; set; }

        public int Version { get; set; }
	}
}
