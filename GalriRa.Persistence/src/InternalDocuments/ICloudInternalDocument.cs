/*
 * Storage-side identity: string id, numeric modification time, owner, integer type, settable
 * deleted flag.
 */
namespace GalriRa.Persistence.InternalDocuments
{
    public interface ICloudInternalDocument : IIdentifiable<string>, ICanModify<long>
    {
        string UserId { get; }

        int DocumentType { get; }

        bool Deleted { get; set; }
    }
}
