namespace GalriRa.AnalysisEngine.Data
{
    using System;
    using System.Drawing;
    using Qualefen.Collections.Generic.Factories;
    using Qualefen.Data;
    using Qualefen.Extensions;
    using Qualefen.Logging;
    using Qualefen.Services;
    using GalriRa.Tags;
    using GalriRa.Tags.Schema;
    using static Qualefen.Extensions.StringExtensions;

    /// <summary>
    /// An implementation of <see cref="IChannelMetadata"/> which provides the ability to detect the range based on unit schemes.
    /// </summary>
    public class ChannelMetadata : MetadataBase, IChannelMetadata
    {
        /// <summary>
        /// The <see cref="IUnitsDatabaseService"/> instance.
        /// </summary>
        private readonly IUnitsDatabaseService m_unitsDatabaseService;

        /// <summary>
        /// The <see cref="RangeFactory"/> to use.
        /// </summary>
        private readonly RangeFactory m_rangeFactory;

        /// <summary>
        /// SI minimum range extremum.
        /// </summary>
        private readonly double? m_siMinimum;

        /// <summary>
        /// SI maximum range extremum.
        /// </summary>
        private readonly double? m_siMaximum;

        /// <summary>
        /// The SI <see cref="UnitTag"/>.
        /// </summary>
        private readonly UnitTag m_siUnit;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelMetadata"/> class.
        /// </summary>
        /// <param name="tag">The localisation tag.</param>
        /// <param name="nameKey">The unique reference key for this property.</param>
        /// <param name="quantityTag">The quantity.</param>
        /// <param name="displayFormatString">The display format string.</param>
        /// <param name="defaultColor">The default colour.</param>
        /// <param name="dictionaryFactory">The <see cref="IDictionaryFactory"/> to use.</param>
        /// <param name="logger">The <see cref="ILogger"/> to use.</param>
        /// <param name="unitsDatabaseService">The <see cref="IUnitsDatabaseService"/> to use.</param>
        /// <param name="rangeFactory">The <see cref="RangeFactory"/> to use.</param>
        /// <param name="siMinimum">The optional minimum SI range.</param>
        /// <param name="siMaximum">The optional maximum SI range.</param>
        public ChannelMetadata(
            string tag,
            string nameKey,
            QuantityTag quantityTag,
            string displayFormatString,
            Color defaultColor,
            IDictionaryFactory dictionaryFactory,
            Lazy<ILogger> logger,
            IUnitsDatabaseService unitsDatabaseService,
            RangeFactory rangeFactory,
            double? siMinimum = default,
            double? siMaximum = default)
            : base(
                tag,
                quantityTag,
                displayFormatString,
                defaultColor,
                dictionaryFactory,
                logger)
        {
            // The name key is checked here, and its resource text is looked up each time the name
            // is read.
            nameKey.ThrowIfNullOrWhiteSpace(nameof(nameKey));

            m_unitsDatabaseService = ThrowHelper.ThrowIfNull(unitsDatabaseService, nameof(unitsDatabaseService));
            m_rangeFactory = ThrowHelper.ThrowIfNull(rangeFactory, nameof(rangeFactory));

            // Each bound may be null, meaning no limit, but if given it must be a finite number.
            CheckSiExtremum(siMinimum, nameof(siMinimum));
            CheckSiExtremum(siMaximum, nameof(siMaximum));

            // The order is checked only when both bounds are given; equal bounds are allowed.
            if (siMinimum.HasValue && siMaximum.HasValue)
            {
                if (siMinimum.Value > siMaximum.Value)
                {
                    throw new ArgumentException("siMinimum and siMaximum must be in order.");
                }
            }

            NameFactory = () => Resources.ResourceManager.GetString(nameKey, System.Globalization.CultureInfo.CurrentUICulture);

            m_siMinimum = siMinimum;
            m_siMaximum = siMaximum;

            // The SI unit is resolved once and used as the starting point for every conversion.
            m_siUnit = unitsDatabaseService.GetSiUnit(quantityTag);
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return NameFactory(); }
        }

        /// <summary>
        /// Gets or sets the name factory.
        /// </summary>
        /// <remarks>
        /// Any modifications to this may affect caching expectations of derivative types.
        /// </remarks>
        public Func<string> NameFactory { get; set; }

        /// <summary>
        /// Determines if the tag would cause a <see cref="Qualefen.Data.IChannel"/> to plot additional information and
        /// this information can be retrieved.
        /// </summary>
        /// <returns>
        /// A <see cref="ValueTuple{T0, T1}"/> where the first is a nullable of minimum and the second is a nullable
        /// of maximum.
        /// </returns>
        /// <remarks>
        /// Any modifications to this may affect caching expectations of derivative types.
        /// </remarks>
        public (double? minimum, double? maximum) GetRange()
        {
            return (m_siMinimum, m_siMaximum);
        }

        /// <summary>
        /// Gets the range using the requested units.
        /// </summary>
        /// <param name="unitTag">The unit tag.</param>
        /// <returns>
        /// A <see cref="ValueTuple{T0, T1}"/> where the first is a nullable of minimum and the second is a nullable
        /// of maximum.
        /// </returns>
        /// <remarks>
        /// Any modifications to this may affect caching expectations of derivative types.
        /// </remarks>
        public (double? minimum, double? maximum) GetRange(UnitTag? unitTag)
        {
            // No unit or the SI unit returns the stored bounds without conversion.
            if (!unitTag.HasValue || unitTag == m_siUnit)
            {
                return GetRange();
            }

            // A unit that does not belong to this quantity is rejected instead of being converted.
            if (!m_unitsDatabaseService.IsValidUnit(QuantityTag, unitTag))
            {
                throw new NotSupportedException($"{unitTag} is not valid for {QuantityTag}.");
            }

            var minimum = ConvertSiExtremum(m_siMinimum, unitTag);
            var maximum = ConvertSiExtremum(m_siMaximum, unitTag);

            // A negative gain reverses order, so the converted bounds are swapped to keep minimum
            // at or below maximum.
            if (minimum != null || maximum != null)
            {
                var (gain, offset) = m_unitsDatabaseService.GetGainAndOffset(m_siUnit, unitTag);
                if (gain < 0)
                {
                    var t = maximum;
                    maximum = minimum;
                    minimum = t;
                }
            }

            return (minimum, maximum);
        }

        /// <summary>
        /// Gets the range using the requested <see cref="UnitSchemeTag"/>.
        /// </summary>
        /// <param name="unitSchemeTag">The unit scheme.</param>
        /// <returns>
        /// A <see cref="ValueTuple{T0, T1}"/> where the first is a nullable of minimum and the second is a nullable
        /// of maximum.
        /// </returns>
        /// <remarks>
        /// Any modifications to this may affect caching expectations of derivative types.
        /// </remarks>
        public (double? minimum, double? maximum) GetRange(UnitSchemeTag unitSchemeTag)
        {
            // Only unit schemes with a registered unit for this channel are supported.
            if (!UnitSchemesCache.TryGetValue(unitSchemeTag, out var unit))
            {
                throw new NotSupportedException($"{unitSchemeTag} is not registered for {Tag}.");
            }

            return GetRange(unit);
        }

        /// <summary>
        /// Performs check on min/max.
        /// </summary>
        /// <param name="siRange">The range for check.</param>
        /// <param name="paramName">The param name.</param>
        private static void CheckSiExtremum(double? siRange, string paramName)
        {
            // NaN or infinity would break range ordering and conversion, so only finite numbers
            // are allowed.
            if (siRange.HasValue && (double.IsNaN(siRange.Value) || double.IsInfinity(siRange.Value)))
            {
                throw new ArgumentException("If non-null, must be a number.", paramName);
            }
        }

        /// <summary>
        /// The <see cref="Extremum"/> form where the units have been converted.
        /// </summary>
        /// <param name="siExtremum">The SI extremum.</param>
        /// <param name="unitTag">The target unit.</param>
        /// <returns>The refreshed <see cref="Extremum"/>.</returns>
        private double? ConvertSiExtremum(double? siExtremum, UnitTag? unitTag)
        {
            // A missing bound stays missing after conversion.
            if (!(siExtremum is double originalExtremum))
            {
                return default;
            }

            var converted = m_unitsDatabaseService.Convert(originalExtremum, m_siUnit, unitTag);
            // An infinite converted value is treated as having no limit instead of being returned.
            if (double.IsInfinity(converted))
            {
                return default;
            }

            return converted;
        }
    }
}
