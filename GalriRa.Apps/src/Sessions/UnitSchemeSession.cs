/*
 * Exposes the unit scheme app setting as a read-only notifiable value and writes updates through
 * to it. The settings service is resolved only when either member is first used. The setting is
 * fetched from it once and then reused.
 */
using System;
using System.Threading;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.Apps.Sessions
{
    public class UnitSchemeSession : IUnitSchemeSession
    {
        private readonly Lazy<IAppSetting<UnitSchemeTag>> m_unitSchemeSetting;

        public UnitSchemeSession(Lazy<IAppSettingsService> appSettingsService)
        {
            appSettingsService.ThrowIfNull(nameof(appSettingsService));
            m_unitSchemeSetting = new Lazy<IAppSetting<UnitSchemeTag>>(() => appSettingsService.Value.UnitSchemeTag, LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public IReadOnlyNotifiableValue<UnitSchemeTag> UnitSchemeTag => m_unitSchemeSetting.Value;

        public void Update(UnitSchemeTag unitSchemeTag)
        {
            m_unitSchemeSetting.Value.Update(unitSchemeTag);
        }

    }
}
