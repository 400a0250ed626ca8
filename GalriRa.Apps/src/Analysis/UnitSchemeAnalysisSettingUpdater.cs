/*
 * Copies the app's unit scheme setting straight into the analysis value through
 * AnalysisSettingUpdater, with no conversion.
 */
using System;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apps.Analysis
{
    public class UnitSchemeAnalysisSettingUpdater : AnalysisSettingUpdater<UnitSchemeTag, UnitSchemeTag>, IUnitSchemeAnalysisSettingUpdater
    {
        /// <summary>
        /// Reads the dedicated UnitSchemeTag property instead of a lookup by key.
        /// </summary>
        public UnitSchemeAnalysisSettingUpdater(Lazy<IAppSettingsService> appSettingsService, INotifiableValue<UnitSchemeTag> analysisSetting, ISemaphoreSlim semaphore, ICancellationSynchronizer cancellationSynchronizer, IInterlocked interlocked)
            : base(new Lazy<IAppSetting<UnitSchemeTag>>(() => appSettingsService.Value.UnitSchemeTag), analysisSetting, semaphore, cancellationSynchronizer, interlocked)
        {
        }

        /// <summary>
        /// Identity mapping: the analysis value is the very object the setting produced.
        /// </summary>
        protected override UnitSchemeTag Create(UnitSchemeTag appSettingValue) => appSettingValue;
    }
}
