/*
 * Stores an integer app setting, reading and writing it through the persistence layer under the
 * setting's tag by overriding the base class's value hooks.
 */
using GalriRa.Apps.Services;
using Qualefen.Threading;

namespace GalriRa.Apps.Settings
{
    public class AppSettingInt : AppSettingBase<int>
    {
        public AppSettingInt(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim) : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim)
        {
        }

        protected override int GetSettingValue() => AppSettingsPersistence.GetInt(AppSettingTag);

        protected override void UpdateValue(int value) => AppSettingsPersistence.SetInt(AppSettingTag, value);
    }
}
