using Qualefen.Data;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Provides an abstraction for the types application settings that may be consumed from
    /// read-only sources such as default values
    /// </summary>
    public interface IReadOnlyAppSetting<T> : IReadOnlyNotifiableValue<T>
    {
    }
}
