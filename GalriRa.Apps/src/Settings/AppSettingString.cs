/*
 * Stores a string app setting by overriding the base class's read and write hooks to call the
 * persistence layer's string getter and setter under the setting's tag.
 */
using GalriRa.Apps.Services;
using Qualefen.Threading;

namespace GalriRa.Apps.Settings
{
    public class AppSettingString : AppSettingBase<string>
    {
        public AppSettingString(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim) : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim)
        {
        }

        protected override string GetSettingValue() => AppSettingsPersistence.GetString(AppSettingTag);

        protected override void UpdateValue(string value) => AppSettingsPersistence.SetString(AppSettingTag, value);
    }
}
