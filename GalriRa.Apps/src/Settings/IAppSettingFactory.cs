using GalriRa.Apps.Services;
using Qualefen.Logging;
using Qualefen.Threading;

using System;

namespace GalriRa.Apps.Settings
{
    /// <summary>
    /// Provides access to the defined <see cref="IAppSetting"/>s
    /// </summary>
    public interface IAppSettingFactory
    {
        /// <summary>
        /// Create and return an instance of <paramref name="appSettingType"/>
        /// </summary>
        /// <param name="appSettingType"></param>
        /// <param name="appSettingTag"></param>
        IAppSetting Create(Type appSettingType, string appSettingTag);

        /// <summary>
        /// Registers a factory for a setting tag; the factory receives the tag, the persistence and
        /// a lock factory to build the typed setting.
        /// </summary>
        void Register<T>(string appSettingTag, Func<string, IAppSettingsPersistence, ReaderWriterLockSlimFactory, IAppSetting<T>> settingFactory);
    }
}
