/*
 * Base view model for one channel's value. The constructor resolves the channel metadata from the
 * store, throwing NotSupportedException if it is absent, and takes the tag from that metadata.
 * From the unit scheme it derives the displayed unit and a minimum and maximum pair used as widest
 * values. These are recomputed on initialisation and on every unit-scheme change, and the
 * constructor first applies the session's current scheme.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.Presenter.Contexts;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Logging;
using Qualefen.Threading;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    public abstract class ValueViewModelBase : AnalysisBaseViewModel
    {
        /// <summary>
        /// Fallback magnitude for a widest value when the converted range is unavailable; the
        /// minimum side uses its negative.
        /// </summary>
        private const double s_maxPlaceholderWidestValue = 5555.55555555d;

        private IMeasurement? m_value;
        private IEnumerable<double>? m_widestValues;

        protected ValueViewModelBase(string tag, [ValidatedNotNull] Lazy<IAnalysisSession> analysisSession, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, [ValidatedNotNull] Lazy<ILogger> logger,
            [ValidatedNotNull] Func<ISemaphoreSlim> semaphoreFactory, [ValidatedNotNull] Func<ICancellationSynchronizer> cancellationSynchronizerFactory, IChannelStore channelStore)
            : base(analysisSession, dispatcher, logger, semaphoreFactory, cancellationSynchronizerFactory)
        {
            channelStore.ThrowIfNull(nameof(channelStore));
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            var (canGetChannelMetadata, channelMetadata) = channelStore.TryGetChannelMetadata(tag);
            if (canGetChannelMetadata is false)
                throw new NotSupportedException($"{tag} was not found in the {nameof(IChannelStore)}.");

            ChannelMetadata = channelMetadata!;
            // The tag is taken from the metadata through the IMetadataBase interface, not from the
            // constructor argument.
            Tag = ((Qualefen.Data.IMetadataBase)channelMetadata!).Tag;
            // UpdateWidestValues is virtual, so an override runs here before the derived class's
            // constructor body.
            UpdateWithUnitScheme(AnalysisSession.UnitSchemeTag.Value);
        }
        public string Tag { get; }
        public UnitTag UnitTag
        {
            get => m_unitTag;
            protected set => SetProperty(ref m_unitTag, value);
        }
        private UnitTag m_unitTag = UnitTags.None;
        public IMeasurement? Value
        {
            get => m_value;
            protected set => SetProperty(ref m_value, value);
        }

        public IEnumerable<double>? WidestValues
        {
            get => m_widestValues;
            private set => SetProperty(ref m_widestValues, value);
        }
        public IChannelMetadata ChannelMetadata { get; }

        protected override async ValueTask OnInitializeAsync(IOutingDataSpanContext primary, IOutingDataSpanContext? datum, UnitSchemeTag unitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(primary, datum, unitSchemeTag, cancellationToken)
                .ConfigureAwait(false);
            UpdateWithUnitScheme(unitSchemeTag);
        }

        protected override async ValueTask OnUnitSchemeChangedAsync(UnitSchemeTag oldUnitSchemeTag, UnitSchemeTag newUnitSchemeTag, CancellationToken cancellationToken)
        {
            await base.OnUnitSchemeChangedAsync(oldUnitSchemeTag, newUnitSchemeTag, cancellationToken)
                .ConfigureAwait(false);
            UpdateWithUnitScheme(newUnitSchemeTag);
        }

        private void UpdateWithUnitScheme(UnitSchemeTag unitSchemeTag)
        {
            double? convertedMinimum = null, convertedMaximum = null;
            UnitTag? unit = null;
            // A default scheme tag skips both lookups, so the unit becomes None and both widest
            // values fall back to the placeholders.
            if (unitSchemeTag != default(UnitSchemeTag))
            {
                try
                {
                    // The unit and the range are fetched and logged separately, so a failed unit
                    // lookup does not prevent the range from being set, and the reverse.
                    unit = ChannelMetadata.GetUnitFor(unitSchemeTag);
                }
                catch (ArgumentException exception)
                {
                    Logger.LogException(exception);
                }

                try
                {
                    (convertedMinimum, convertedMaximum) = ChannelMetadata.GetRange(unitSchemeTag);
                }
                catch (Exception exception) when (exception is ArgumentException or NotSupportedException)
                {
                    Logger.LogException(exception);
                }
            }

            // Any failed or skipped unit lookup shows as UnitTags.None rather than null.
            UnitTag = unit ?? UnitTags.None;

            UpdateWidestValues(convertedMinimum, convertedMaximum);
        }

        /// <summary>
        /// Reading UnitTag.Value serves as a probe: if it throws InvalidOperationException, null is
        /// returned instead of the tag.
        /// </summary>
        protected UnitTag? TryGetUnitTag()
        {
            try
            {
                _ = UnitTag.Value;
                return UnitTag;
            }
            catch (InvalidOperationException)
            {
                return default;
            }
        }
        /// <summary>
        /// Example: when GetRange failed, both inputs are null and WidestValues becomes
        /// [-5555.55555555, 5555.55555555].
        /// </summary>
        protected virtual void UpdateWidestValues(double? convertedMinimum, double? convertedMaximum)
        {
            WidestValues = new double[] { GetWidestValue(convertedMinimum, true), GetWidestValue(convertedMaximum, false) };
        }

        /// <summary>
        /// A present extremum is returned unchanged, for example 3.2 stays 3.2. A null one becomes
        /// the placeholder, negated when minus is true.
        /// </summary>
        protected static double GetWidestValue(double? extremum, bool minus)
        {
            return extremum ?? (minus ? -s_maxPlaceholderWidestValue : s_maxPlaceholderWidestValue);
        }
    }
}
