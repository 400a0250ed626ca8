/*
 * Maps the string app setting stored under DistanceDomainChannelTag to a channel data domain
 * configuration. It relies on AnalysisSettingUpdater for the update path and uses an injected
 * ChannelDataDomainConfigurationFactory delegate for the conversion.
 */
using System;
using GalriRa.Apps.Services;
using GalriRa.Apps.Settings;
using GalriRa.AnalysisEngine.Providers.Outing;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apps.Analysis
{
    public class DistanceDomainChannelAnalysisSettingUpdater : AnalysisSettingUpdater<string, IChannelDataDomainConfiguration>, IDistanceDomainChannelAnalysisSettingUpdater
    {
        private readonly ChannelDataDomainConfigurationFactory m_channelDataDomainConfigurationFactory;

        /// <summary>
        /// The Lazy handed to the base defers GetString until the setting is first read; its
        /// default constructor gives ExecutionAndPublication thread safety.
        /// </summary>
        public DistanceDomainChannelAnalysisSettingUpdater(Lazy<IAppSettingsService> appSettingsService, ChannelDataDomainConfigurationFactory channelDataDomainConfigurationFactory, INotifiableValue<IChannelDataDomainConfiguration> analysisSetting, ISemaphoreSlim semaphore, ICancellationSynchronizer cancellationSynchronizer, IInterlocked interlocked)
            : base(new Lazy<IAppSetting<string>>(() => appSettingsService.Value.GetString("DistanceDomainChannelTag")), analysisSetting, semaphore, cancellationSynchronizer, interlocked)
        {
            m_channelDataDomainConfigurationFactory = channelDataDomainConfigurationFactory.ThrowIfNull(nameof(channelDataDomainConfigurationFactory));
        }

        protected override IChannelDataDomainConfiguration Create(string appSettingValue)
        {
            IChannelDataDomainConfiguration configuration = null;

            // A null tag yields a null configuration without calling the factory; any other string
            // is passed on, so a tag "ch1" gives factory("ch1").
            if (appSettingValue != null)
            {
                configuration = m_channelDataDomainConfigurationFactory(appSettingValue);
            }

            return configuration;
        }
    }
}
