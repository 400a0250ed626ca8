/*
 * Stores saved state items by string key, with the item type chosen on read.
 */
namespace GalriRa.Apps.Persistence
{
    public interface ISavedStateHandler
    {
        T GetItem<T>(string key);

        void PutItem(string key, object value);
    }
}
