/*
 * Supplies the current value of a vector channel at the outing data span's cursor, converting
 * components to configured units where needed. The constructor builds one configuration per
 * component of the provider, keyed by component tag, and records whether any of them needs
 * conversion. Each request reads the value at the cursor. When any conversion is needed, it runs
 * the whole vector through the units service with those configurations. It then logs the
 * components that failed to convert, at most once in the requester's lifetime.
 */
using Qualefen.Data;
using Qualefen.Logging;
using Qualefen.Services;
using Qualefen.Threading;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.Tags.Schema;


namespace GalriRa.AnalysisEngine.Presenter.Requesters
{
	public class VectorChannelInstantaneousValueRequester
		: ChannelInstantaneousValueRequesterBase<IVectorChannelDataProvider, IVectorMeasurement>, IVectorChannelValueRequester
	{
		public VectorChannelInstantaneousValueRequester(IVectorChannelDataProvider channelDataProvider,
		                                                IOutingDataSpan outingDataSpan,
		                                                IVectorChannelUnitsConfiguration vectorChannelUnitsConfiguration,
		                                                IUnitsDatabaseService unitsDatabaseService,
		                                                ILogger logger,
		                                                ChannelDataConfigurationFactory channelDataConfigurationFactory,
		                                                ITaskRunner taskRunner,
		                                                Func<ICancellationSynchronizer> cancellationSynchronizerFactory)
			: base(channelDataProvider, outingDataSpan, unitsDatabaseService, taskRunner, cancellationSynchronizerFactory)
		{
			if (vectorChannelUnitsConfiguration == null)
			{
				throw new ArgumentNullException(nameof(vectorChannelUnitsConfiguration));
			}

			if (channelDataConfigurationFactory is null)
			{
				throw new ArgumentNullException(nameof(channelDataConfigurationFactory));
			}

			m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			VectorChannelTag = vectorChannelUnitsConfiguration.VectorChannelTag;

			// Example: if the components' configurations need conversion as false, true and false,
			// m_requiresAnyConversions ends up true, so every request goes through conversion.
			foreach (var provider in channelDataProvider.Components)
			{
				var configuration = channelDataConfigurationFactory(provider.Tag,
				                                                    provider.Tag,
				                                                    provider.Interval,
				                                                    provider.InterpolationMode,
				                                                    provider.UnitTag,
				                                                    vectorChannelUnitsConfiguration.AliasedChannelTagsWithUnitTags[provider.AliasedTag]);

				// Add throws if two components share a tag, so component tags must be distinct.
				// The log messages later look up each conversion result's key here.
				m_channelConfigurations.Add(provider.Tag, configuration);
				m_requiresAnyConversions |= configuration.RequiresConversion;
			}
		}


		public string VectorChannelTag { get; }

		public IReadOnlyDictionary<string, IChannelDataConfiguration> ChannelConfigurations => m_channelConfigurations;


		protected override async Task<IVectorMeasurement> RequestNewValueAsync(CancellationToken cancellationToken)
		{
			// The cursor is read at request time, so the value reflects where the cursor was when
			// this request ran.
			var rawValue = await ChannelDataProvider.GetValueAtAsync(OutingDataSpan.Cursor, cancellationToken).ConfigureAwait(false);

			var value = rawValue;

			if (m_requiresAnyConversions)
			{
				// The converted vector replaces the raw one even when some components failed. Each
				// conversion result pairs a component tag with whether that component converted.
				var (conversionResults, convertedValue) = UnitsDatabaseService.TryConvert(value, m_channelConfigurations);
				value = convertedValue;

				// The flag is set on the first converting request whether or not anything failed
				// there, so failures are logged only for that one request.
				if (!m_hasLoggedConversionFailure)
				{
					m_hasLoggedConversionFailure = true;

					foreach (var conversionResult in conversionResults.Where(c => !c.Value))
					{
						m_logger.Log(LogSeverity.Warning,
						             $"Failed to convert '{conversionResult.Key}' from '{m_channelConfigurations[conversionResult.Key].UnitTag}' to '{m_channelConfigurations[conversionResult.Key].ConvertedUnitTag}' in '{new QuantityTag(m_channelConfigurations[conversionResult.Key].UnitTag)}'");
					}
				}
			}

			return value;
		}


		private readonly bool m_requiresAnyConversions;
		private readonly Dictionary<string, IChannelDataConfiguration> m_channelConfigurations = new Dictionary<string, IChannelDataConfiguration>();
		private readonly ILogger m_logger;
		/// <summary>
		/// volatile so that a flag set by one request is seen by requests running on other threads.
		/// </summary>
		private volatile bool m_hasLoggedConversionFailure;
	}
}
