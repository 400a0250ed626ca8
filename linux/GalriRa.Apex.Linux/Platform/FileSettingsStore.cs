// Stand-in for MAUI Preferences and SecureStorage, which throw on plain net10.0 and whose static
// defaults (Preferences.Default, SecureStorage.Default) MAUI lets no one replace: the values are
// kept as JSON in files under the user's data folder, preferences.json and secure-storage.json
// (readable by the user only). The secure file is not encrypted.
using System.Text.Json;
using GalriRa.Apps.Persistence;
using GalriRa.DataAccess;
using GalriRa.Persistence;

namespace GalriRa.Apex.Linux.Platform;

/// <summary>
/// Holds one JSON object per file in memory as a key-to-element dictionary. Every Set, Remove or
/// Clear rewrites the whole file under the lock, so after each change the file matches the
/// dictionary.
/// </summary>
public class FileStore
{
    private readonly string m_path;
    /// <summary>
    /// Values are kept as JsonElement so that one dictionary can hold bools, numbers and strings.
    /// Each Get converts the element back to the type the caller asks for.
    /// </summary>
    private readonly Dictionary<string, JsonElement> m_values;
    private readonly object m_lock = new();

    public FileStore(string path)
    {
        m_path = path;
        // A missing file starts the store empty, and so does a file holding JSON null. Text that
        // is not a JSON object makes JsonSerializer throw from the constructor.
        m_values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new()
            : new();
    }

    public T Get<T>(string key, T defaultValue)
    {
        // A stored JSON null deserialises to null and gives defaultValue. A stored value of
        // another shape, such as a string read as int, makes Deserialize throw.
        lock (m_lock)
            return m_values.TryGetValue(key, out var value) ? value.Deserialize<T>() ?? defaultValue : defaultValue;
    }

    public void Set<T>(string key, T value)
    {
        lock (m_lock)
        {
            m_values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
    }

    public bool Remove(string key)
    {
        lock (m_lock)
        {
            // The file is rewritten even when the key was not there.
            var removed = m_values.Remove(key);
            Save();
            return removed;
        }
    }

    public void Clear()
    {
        lock (m_lock)
        {
            m_values.Clear();
            Save();
        }
    }

    private void Save()
    {
        // This runs inside the caller's lock, so the dictionary cannot change while it is being
        // serialised. The mode change is skipped on Windows, where SetUnixFileMode is not
        // supported.
        File.WriteAllText(m_path, JsonSerializer.Serialize(m_values));
        if (!OperatingSystem.IsWindows())
            File.SetUnixFileMode(m_path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
    }
}

public class FileSettingsStorage(IDeviceStorageProvider folders) : ISettingsStorage
{
    private readonly FileStore m_store = new(Path.Combine(folders.AppDataDirectory, "preferences.json"));

    public void AddOrUpdateValue(string key, bool value) => m_store.Set(key, value);

    public void AddOrUpdateValue(string key, int value) => m_store.Set(key, value);

    public void AddOrUpdateValue(string key, double value) => m_store.Set(key, value);

    public void AddOrUpdateValue(string key, string value) => m_store.Set(key, value);

    public bool GetValueOrDefault(string key, bool defaultValue) => m_store.Get(key, defaultValue);

    public int GetValueOrDefault(string key, int defaultValue) => m_store.Get(key, defaultValue);

    public double GetValueOrDefault(string key, double defaultValue) => m_store.Get(key, defaultValue);

    public string GetValueOrDefault(string key, string defaultValue) => m_store.Get(key, defaultValue);

    public void Remove(string key) => m_store.Remove(key);
}

public class FileSecureStorage(IDeviceStorageProvider folders) : ISecureStorage
{
    private readonly FileStore m_store = new(Path.Combine(folders.AppDataDirectory, "secure-storage.json"));

    /// <summary>
    /// With null! as the default, a missing key gives a task whose result is null.
    /// </summary>
    public Task<string> GetAsync(string key) => Task.FromResult(m_store.Get<string>(key, null!));

    public bool Remove(string key) => m_store.Remove(key);

    public void RemoveAll() => m_store.Clear();

    public Task SetAsync(string key, string value)
    {
        m_store.Set(key, value);
        return Task.CompletedTask;
    }
}
