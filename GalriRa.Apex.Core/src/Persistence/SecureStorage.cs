/*
 * Adapts the static MAUI storage APIs to the app's storage interfaces. SecureStorage passes each
 * call unchanged to the platform secure store, and SettingsStorage passes typed reads and writes
 * to MAUI Preferences. Neither class keeps state of its own.
 */
using GalriRa.Persistence;
using MauiSecureStorage = Microsoft.Maui.Storage.SecureStorage;
using MauiPreferences = Microsoft.Maui.Storage.Preferences;
using GalriRa.Apps.Persistence;

namespace GalriRa.Apex.Core.Persistence;
[ExcludeFromCodeCoverage]
public class SecureStorage : ISecureStorage
{
    /// <summary>
    /// Yields null when nothing is stored under the key.
    /// </summary>
    public Task<string?> GetAsync(string key)
    {
        return MauiSecureStorage.GetAsync(key);
    }

    /// <summary>
    /// The result tells whether an entry existed and was removed.
    /// </summary>
    public bool Remove(string key)
    {
        return MauiSecureStorage.Remove(key);
    }

    /// <summary>
    /// Clears the app's whole secure store, including entries written by other code.
    /// </summary>
    public void RemoveAll()
    {
        MauiSecureStorage.RemoveAll();
    }

    public Task SetAsync(string key, string value)
    {
        return MauiSecureStorage.SetAsync(key, value);
    }
}

[ExcludeFromCodeCoverage]
public class SettingsStorage : ISettingsStorage
{
    /// <summary>
    /// Each typed overload returns defaultValue when the key is absent.
    /// </summary>
    public bool GetValueOrDefault(string key, bool defaultValue)
    {
        return MauiPreferences.Get(key, defaultValue);
    }

    public void AddOrUpdateValue(string key, bool value)
    {
        MauiPreferences.Set(key, value);
    }

    public string GetValueOrDefault(string key, string defaultValue)
    {
        return MauiPreferences.Get(key, defaultValue);
    }

    public void AddOrUpdateValue(string key, string value)
    {
        MauiPreferences.Set(key, value);
    }

    public int GetValueOrDefault(string key, int defaultValue)
    {
        return MauiPreferences.Get(key, defaultValue);
    }

    public void AddOrUpdateValue(string key, int value)
    {
        MauiPreferences.Set(key, value);
    }

    public double GetValueOrDefault(string key, double defaultValue)
    {
        return MauiPreferences.Get(key, defaultValue);
    }

    public void AddOrUpdateValue(string key, double value)
    {
        MauiPreferences.Set(key, value);
    }

    /// <summary>
    /// Removes the key whatever type its value was stored with.
    /// </summary>
    public void Remove(string key)
    {
        MauiPreferences.Remove(key);
    }
}
