/*
 * Saved-state handler that stores nothing: GetItem returns default(T) and PutItem discards values;
 * subclasses can override both.
 */
namespace GalriRa.Apps.Persistence
{
    public class DefaultSavedStateHandler : ISavedStateHandler
    {
        #region Methods

        #region ISavedStateHandler Members

        public virtual T GetItem<T>(string key)
        {
            return default;
        }

        public virtual void PutItem(string key, object value)
        {}

        #endregion

        #endregion
    }
}
