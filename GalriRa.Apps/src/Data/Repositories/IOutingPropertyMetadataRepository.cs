/*
 * Looks up outing property metadata by tag, returning an Exists flag paired with the metadata.
 */
namespace GalriRa.Apps.Data.Repositories
{
    public interface IOutingPropertyMetadataRepository
    {
        (bool Exists, IOutingPropertyMetadata Metadata) TryGet(string tag);
    }
}
