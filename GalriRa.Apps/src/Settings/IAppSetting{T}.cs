using GalriRa.Apps.Services;
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Threading;


namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Provides an abstraction for the type of application setting values
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IAppSetting<T>
        : IAppSetting
        , INotifiableValue<T>
        , IReadOnlyAppSetting<T>
    {
        /// <summary>
        /// Updates the application setting with the updated <paramref name="value"/>
        /// </summary>
        /// <param name="value"></param>
        void Update(T value);
    }
}
