/*
 * Key-value settings storage with one overload per value type.
 */
namespace GalriRa.Apps.Persistence
{
    public interface ISettingsStorage
    {
        void AddOrUpdateValue(string key, bool value);
        void AddOrUpdateValue(string key, int value);
        void AddOrUpdateValue(string key, double value);
        void AddOrUpdateValue(string key, string value);
        bool GetValueOrDefault(string key, bool defaultValue);
        /// <summary>
        /// The overload is picked by the default's type: GetValueOrDefault("k", 0) binds to int,
        /// while GetValueOrDefault("k", 0.0) binds to double.
        /// </summary>
        int GetValueOrDefault(string key, int defaultValue);
        double GetValueOrDefault(string key, double defaultValue);
        string GetValueOrDefault(string key, string defaultValue);
        void Remove(string key);
    }
}
