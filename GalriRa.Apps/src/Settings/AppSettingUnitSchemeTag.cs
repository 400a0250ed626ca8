/*
 * Stores the unit scheme tag as an app setting: the base class's read and write hooks map to the
 * persistence layer's dedicated unit scheme getter and setter, keyed by the setting's tag.
 */
using GalriRa.Apps.Services;
using GalriRa.Tags.Schema;
using Qualefen.Threading;

namespace GalriRa.Apps.Settings
{
    public class AppSettingUnitSchemeTag : AppSettingBase<UnitSchemeTag>
    {
        public AppSettingUnitSchemeTag(string appSettingTag, IAppSettingsPersistence appSettingsPersistence, ReaderWriterLockSlimFactory readerWriterLockSlim) : base(appSettingTag, appSettingsPersistence, readerWriterLockSlim)
        {
        }

        protected override UnitSchemeTag GetSettingValue() => AppSettingsPersistence.GetUnitSchemeTag(AppSettingTag);

        protected override void UpdateValue(UnitSchemeTag value) => AppSettingsPersistence.SetUnitSchemeTag(AppSettingTag, value);
    }
}
