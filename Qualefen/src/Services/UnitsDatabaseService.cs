using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using GalriRa.Tags.Schema;
using Qualefen.Data;
using Qualefen.Data.Repositories;
using Qualefen.Extensions;
using Qualefen.Logging;

namespace Qualefen.Services
{
    public class UnitsDatabaseService
        : IUnitsDatabaseService
    {
        private readonly IUnitDatabaseSession m_unitDatabaseSession;
        private readonly IMeasurementFactory m_measurementFactory;
        private readonly Lazy<ILogger> m_logger;
        private readonly Lazy<IQuantityDisplayPropertiesRepository> m_quantityDisplayPropertiesRepository;
        private readonly Lazy<IUnitDisplayPropertiesRepository> m_unitDisplayPropertiesRepository;

        public UnitsDatabaseService(
            IUnitDatabaseSession unitDatabaseSession,
            IMeasurementFactory measurementFactory,
            Lazy<ILogger> logger,
            Lazy<IQuantityDisplayPropertiesRepository> quantityDisplayPropertiesRepository,
            Lazy<IUnitDisplayPropertiesRepository> unitDisplayPropertiesRepository)
        {
            m_unitDatabaseSession = unitDatabaseSession ?? throw new ArgumentNullException(nameof(unitDatabaseSession));
            m_measurementFactory = measurementFactory ?? throw new ArgumentNullException(nameof(measurementFactory));
            m_logger = logger ?? throw new ArgumentNullException(nameof(logger));
            m_quantityDisplayPropertiesRepository = quantityDisplayPropertiesRepository ?? throw new ArgumentNullException(nameof(quantityDisplayPropertiesRepository));
            m_unitDisplayPropertiesRepository = unitDisplayPropertiesRepository ?? throw new ArgumentNullException(nameof(unitDisplayPropertiesRepository));

            // The static units database has to be initialised before Quantities reads from it, and
            // this happens each time a service is constructed.
            UnitsDatabase.InitializeUnitsDatabase();
            Quantities = UnitsDatabase.Quantities();
        }

        [Obsolete("Use database tags instead.")]
        public IEnumerable<Quantity> Quantities { get; }

        public double Convert(
            double value,
            UnitTag startUnitTag,
            UnitTag? endUnitTag)
        {
            var (startUnit, endUnit) = GetUnits(m_unitDatabaseSession.Database.Value, startUnitTag, endUnitTag);
            return Convert(value, startUnit, endUnit);
        }

        [Obsolete("Use database tags instead.")]
        public double Convert(
            double startValue,
            IUnitWithQuantity unitWithQuantity,
            Unit endUnit)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            if (!IsValidUnit(unitWithQuantity.Quantity, endUnit))
            {
                throw new NotSupportedException($"{endUnit} is not a valid unit for quantity {unitWithQuantity.Quantity}.");
            }

            return UnitsDatabase.Convert(
                startValue,
                unitWithQuantity.Quantity,
                unitWithQuantity.Unit,
                endUnit);
        }

        [Obsolete("Use database tags instead.")]
        public double Convert(
            double value,
            Quantity quantity,
            Unit convertFrom,
            Unit convertTo)
        {
            if (!IsValidUnit(quantity, convertFrom))
            {
                throw new NotSupportedException($"{convertFrom} is not a valid unit for quantity {quantity}.");
            }

            if (!IsValidUnit(quantity, convertTo))
            {
                throw new NotSupportedException($"{convertTo} is not a valid unit for quantity {quantity}.");
            }

            return UnitsDatabase.Convert(
                value,
                quantity,
                convertFrom,
                convertTo);
        }

        [Obsolete("Use database tags instead.")]
        public double ConvertFromSI(double startValue,
            Quantity quantity,
            Unit endUnit)
        {
            if (!IsValidUnit(quantity, endUnit))
            {
                throw new NotSupportedException($"{endUnit} is not a valid unit for quantity {quantity}.");
            }

            return UnitsDatabase.Convert(startValue, quantity, Unit.SI, endUnit);
        }

        public (bool, IMeasurement) TryConvert(
            IMeasurement measurement,
            UnitTag startUnitTag,
            UnitTag? endUnitTag)
        {
            if (measurement is null)
            {
                throw new ArgumentNullException(nameof(measurement));
            }

            var (startUnit, endUnit) = GetUnits(
                m_unitDatabaseSession.Database.Value,
                startUnitTag,
                endUnitTag);

            IMeasurement? convertedMeasurement = null;
            if (measurement.HasValue)
            {
                // Units that match hand back the same measurement instance, not a copy.
                if (!startUnit.Matches(endUnit))
                {
                    var value = measurement.AsDouble();
                    // A NaN value is logged and reported as a failure rather than being converted
                    // into another NaN.
                    if (!double.IsNaN(value))
                    {
                        var convertedValue = Convert(value, startUnit, endUnit);
                        convertedMeasurement = m_measurementFactory.Create<double>(convertedValue, measurement.InferenceType);
                    }
                    else
                    {
                        m_logger.Value.Log(
                            LogSeverity.Warning,
                            $"Failed to convert {measurement}.",
                            nameof(TryConvert));
                    }
                }
                else
                {
                    convertedMeasurement = measurement;
                }
            }

            // The result is false when the measurement has no value or is NaN. In that case the
            // measurement returned is null.
            return (convertedMeasurement != null, convertedMeasurement);
        }

        [Obsolete("Use database tags instead.")]
        public (bool, IMeasurement) TryConvert(IMeasurement measurement, IUnitWithQuantity unitWithQuantity, Unit endUnit)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            var startUnitTag = UnitsDatabase.FromUnit(unitWithQuantity);
            var endUnitTag = UnitsDatabase.FromUnit(endUnit);
            return TryConvert(measurement, startUnitTag, endUnitTag);
        }

        /// <summary>Convert a <see cref="IMutableVectorMeasurement"/> to the units specified in the <see cref="IChannelDataConfiguration"/>s.</summary>
        /// <param name="mutableVectorMeasurement">An mutable vector measurement to convert to units specified in the channel data configuration.</param>
        /// <param name="channelDataConfigurations">A dictionary of channel names to <see cref="IChannelDataConfiguration"/>s that define conversions for each channel.</param>
        /// <returns>The names of the channels in the mutable vector measurement that could not be converted as well as the mutable vector measurement with the conversions that were able to be applied.</returns>
        /// <exception cref="NotSupportedException">Thrown when the number of entries in <see cref="IVectorMeasurement.Measurements"/> does not match the number of entries in <paramref name="channelDataConfigurations"/> or when the channel in the configuration does not exist in the vector measurement.</exception>
        public (IReadOnlyList<string>, IMutableVectorMeasurement) TryConvert(
            IMutableVectorMeasurement? mutableVectorMeasurement,
            IReadOnlyDictionary<string, IChannelDataConfiguration>? channelDataConfigurations)
        {
            if (mutableVectorMeasurement == null)
            {
                throw new ArgumentNullException(nameof(mutableVectorMeasurement));
            }

            if (channelDataConfigurations == null)
            {
                throw new ArgumentNullException(nameof(channelDataConfigurations));
            }

            // The counts must be equal, and every configured channel must exist further down.
            // Together these mean every channel in the measurement is configured exactly once.
            if (mutableVectorMeasurement.Measurements.Count != channelDataConfigurations.Count)
            {
                throw new NotSupportedException($"The '{nameof(IVectorMeasurement)}' must have the same number of '{nameof(IVectorMeasurement.Measurements)}' elements as '{nameof(channelDataConfigurations)}'.");
            }

            List<string>? invalidChannels = null;
            foreach (var kvp in channelDataConfigurations!)
            {
                var channelName = kvp.Key;
                var channelDataConfiguration = kvp.Value;
                if (!mutableVectorMeasurement.Measurements.TryGetValue(channelName, out var measurement))
                {
                    throw new NotSupportedException($"The '{nameof(IVectorMeasurement)}' does not have an entry for {channelName}.");
                }

                bool conversionSucceeded;
                // A channel with no value counts as failed even when it needs no conversion.
                if (measurement != null && measurement.HasValue)
                {
                    if (channelDataConfiguration.RequiresConversion)
                    {
                        var (wasConversionSuccessful, convertedMeasurement) = TryConvert(
                            measurement,
                            channelDataConfiguration.UnitTag,
                            channelDataConfiguration.ConvertedUnitTag);
                        conversionSucceeded = wasConversionSuccessful;
                        if (conversionSucceeded)
                        {
                            // Each successful channel is written back into the caller's object at
                            // once. If a later channel throws, the channels before it stay
                            // converted.
                            mutableVectorMeasurement.Update(channelName, convertedMeasurement);
                        }
                    }
                    else
                    {
                        conversionSucceeded = true;
                    }
                }
                else
                {
                    conversionSucceeded = false;
                }

                if (!conversionSucceeded)
                {
#nullable disable
                    // The list is created only on the first failure, so the usual all-success case
                    // allocates nothing.
                    if (invalidChannels == null)
                    {
                        invalidChannels = new List<string>(channelDataConfigurations.Count);
                    }

                    invalidChannels.Add(channelName);
#nullable restore
                }
            }

            // When nothing failed, the shared empty array is returned, never null.
            var failures = invalidChannels ?? (IReadOnlyList<string>)Array.Empty<string>();

            return (failures, mutableVectorMeasurement);
        }

        /// <summary>Convert a <see cref="IVectorMeasurement"/> to the units specified in the <see cref="IChannelDataConfiguration"/>s.</summary>
        /// <param name="vectorMeasurement">A vector measurement to convert to units specified in the channel data configuration.</param>
        /// <param name="channelDataConfigurations">A dictionary of channel names to <see cref="IChannelDataConfiguration"/>s that define conversions for each channel.</param>
        /// <returns>A dictionary of channel names to bools indicating if conversion succeeded as well as the immutable vector measurement with conversions that were able to be applied.</returns>
        /// <exception cref="NotSupportedException">Thrown when the number of entries in <see cref="IVectorMeasurement.Measurements"/> does not match the number of entries in <paramref name="channelDataConfigurations"/> or when the channel in the configuration does not exist in the vector measurement.</exception>
        public (IReadOnlyDictionary<string, bool>, IVectorMeasurement) TryConvert(
            IVectorMeasurement vectorMeasurement,
            IReadOnlyDictionary<string, IChannelDataConfiguration> channelDataConfigurations)
        {
            if (vectorMeasurement == null)
            {
                throw new ArgumentNullException(nameof(vectorMeasurement));
            }

            // The cast throws InvalidCastException unless the instance also implements
            // IMutableVectorMeasurement. The instance is converted in place and is not copied.
            var (failures, convertedMeasurement) = TryConvert((IMutableVectorMeasurement)vectorMeasurement, channelDataConfigurations);
            var conversionSucceededDictionary = new Dictionary<string, bool>(channelDataConfigurations.Count);

            // Every channel is marked true first, and the failures then overwrite their entries
            // with false.
            foreach (var channelName in channelDataConfigurations.Keys)
            {
                conversionSucceededDictionary[channelName] = true;
            }

            foreach (var channelName in failures)
            {
                conversionSucceededDictionary[channelName] = false;
            }

            return (conversionSucceededDictionary, convertedMeasurement);
        }

        /// <summary>
        /// Get the gain and offset for the conversion.
        /// </summary>
        /// <param name="startUnitTag">The starting <see cref="UnitTag"/>.</param>
        /// <param name="endUnitTag">The ending <see cref="UnitTag"/>.</param>
        /// <returns>A tuple of the gain and offset.</returns>
        public (double, double) GetGainAndOffset(UnitTag startUnitTag, UnitTag? endUnitTag)
        {
            var (startUnit, endUnit) = GetUnits(m_unitDatabaseSession.Database.Value, startUnitTag, endUnitTag);
            return GetConversion(startUnit, endUnit);
        }

        [Obsolete("Use database tags instead.")]
        public double GetGain(IUnitWithQuantity unitWithQuantity, Unit endUnit)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            if (!IsValidUnit(unitWithQuantity.Quantity, endUnit))
            {
                throw new NotSupportedException($"{endUnit} is not a valid unit for quantity {unitWithQuantity.Quantity}.");
            }

            return UnitsDatabase.Gain(unitWithQuantity.Quantity, unitWithQuantity.Unit, endUnit);
        }

        [Obsolete("Use database tags instead.")]
        public double GetOffset(IUnitWithQuantity unitWithQuantity, Unit endUnit)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            if (!IsValidUnit(unitWithQuantity.Quantity, endUnit))
            {
                throw new NotSupportedException($"{endUnit} is not a valid unit for quantity {unitWithQuantity.Quantity}.");
            }

            return UnitsDatabase.Offset(unitWithQuantity.Quantity, unitWithQuantity.Unit, endUnit);
        }

        /// <summary>
        /// Get the quantities supported.
        /// </summary>
        /// <returns>A collection of <see cref="QuantityTag"/>s for supported conversions.</returns>
        public IEnumerable<QuantityTag> GetQuantities()
        {
            return m_unitDatabaseSession.Database.Value.QuantityUnitDefinitions.Keys;
        }

        /// <summary>
        /// Get the units supported for the specified quantity.
        /// </summary>
        /// <param name="quantityTag">The <see cref="QuantityTag"/>.</param>
        /// <returns>A collection of <see cref="UnitTag"/>s supported for the <paramref name="quantityTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when <paramref name="quantityTag"/> is not supported.</exception>
        public IEnumerable<UnitTag> GetUnits(QuantityTag quantityTag)
        {
            return GetQuantity(m_unitDatabaseSession.Database.Value, quantityTag)
                .Select(unit => unit.UnitTag);
        }

        [Obsolete("Use database tags instead.")]
        public IEnumerable<Unit> GetUnits(Quantity quantity)
        {
            return UnitsDatabase.Units(quantity);
        }

        /// <summary>
        /// Get the description for the provided quantity.
        /// </summary>
        /// <param name="quantityTag">The <see cref="QuantityTag"/>.</param>
        /// <returns>The description for the <paramref name="quantityTag"/>.</returns>
        public string GetQuantityDescription(QuantityTag quantityTag)
        {
            // This call is made only to throw NotSupportedException for an unknown quantity. The
            // repository is not asked about tags that are not in the database.
            GetQuantity(m_unitDatabaseSession.Database.Value, quantityTag); // Ensure the quantityTag is valid.
            return m_quantityDisplayPropertiesRepository.Value.GetDescription(quantityTag);
        }

        /// <summary>
        /// Get the description for the provided unit tag.
        /// </summary>
        /// <param name="unitTag">The <see cref="UnitTag"/>.</param>
        /// <returns>The description for the <paramref name="unitTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the <paramref name="unitTag"/> is not supported.</exception>
        [return: Localizable(false)]
        public string GetUnitDescription(UnitTag unitTag)
        {
            var database = m_unitDatabaseSession.Database.Value;
            var unitDisplayProperties = GetUnitDisplayProperties(database, unitTag);
            return unitDisplayProperties.Description;
        }

        [Obsolete("Use database tags instead.")]
        [return: Localizable(false)]
        public string GetUnitDescription(IUnitWithQuantity unitWithQuantity)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            // For Unit.SI the concrete SI unit of the quantity is looked up first, so the display
            // properties are looked up by a real unit tag.
            var unit = unitWithQuantity.Unit == Unit.SI
                ? UnitsDatabase.FromUnit(GetSIUnit(unitWithQuantity.Quantity))
                : UnitsDatabase.FromUnit(unitWithQuantity.Unit);

            // A null description is turned into an ArgumentException and is never returned.
            var unitDescription = m_unitDisplayPropertiesRepository.Value.GetDisplayProperties(unit.Value)?.Description;
            if (unitDescription == null)
            {
                throw new ArgumentException($"Failed to get unit description for {nameof(IUnitWithQuantity)} with {nameof(Quantity)} {unitWithQuantity.Quantity} and {nameof(Unit)} {unitWithQuantity.Unit}.");
            }

            return unitDescription;
        }

        /// <summary>
        /// Get the abbreviation for the provided unit tag.
        /// </summary>
        /// <param name="unitTag">The <see cref="UnitTag"/>.</param>
        /// <returns>The abbreviation for the <paramref name="unitTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the <paramref name="unitTag"/> is not supported.</exception>
        [return: Localizable(false)]
        public string GetUnitAbbreviation(UnitTag unitTag)
        {
            var database = m_unitDatabaseSession.Database.Value;
            var unitDisplayProperties = GetUnitDisplayProperties(database, unitTag);
            return unitDisplayProperties.Abbreviation;
        }

        [Obsolete("Use database tags instead.")]
        [return: Localizable(false)]
        public string GetUnitAbbreviation(IUnitWithQuantity unitWithQuantity)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            var unit = unitWithQuantity.Unit == Unit.SI
                ? UnitsDatabase.FromUnit(GetSIUnit(unitWithQuantity.Quantity))
                : UnitsDatabase.FromUnit(unitWithQuantity.Unit);

            // A null abbreviation is turned into an ArgumentException and is never returned.
            var abbreviation = m_unitDisplayPropertiesRepository.Value.GetDisplayProperties(unit.Value)?.Abbreviation;
            if (abbreviation == null)
            {
                throw new ArgumentException($"Failed to get unit abbreviation for {nameof(IUnitWithQuantity)} with {nameof(Quantity)} {unitWithQuantity.Quantity} and {nameof(Unit)} {unitWithQuantity.Unit}.");
            }

            return abbreviation;
        }

        [Obsolete("Use database tags instead.")]
        [return: Localizable(false)]
        public string GetUnitName(IUnitWithQuantity unitWithQuantity)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            return UnitsDatabase.UnitName(unitWithQuantity.Quantity, unitWithQuantity.Unit);
        }

        /// <summary>
        /// Get the SI <see cref="UnitTag"/> for the provided <see cref="QuantityTag"/>.
        /// </summary>
        /// <param name="quantityTag">The <see cref="QuantityTag"/>.</param>
        /// <returns>The an <see cref="UnitTag"/> for the specified <paramref name="quantityTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when <paramref name="quantityTag"/> is not supported.</exception>
        public UnitTag GetSiUnit(QuantityTag quantityTag)
        {
            // Index 0 of the quantity's unit list is taken as the SI unit. This relies on the
            // database putting the SI unit first.
            return GetQuantity(m_unitDatabaseSession.Database.Value, quantityTag)[0].UnitTag;
        }

        [Obsolete("Use database tags instead.")]
        public Unit GetSIUnit(Quantity quantity)
        {
            return UnitsDatabase.TryConvertFromSI(quantity, Unit.SI);
        }

        /// <summary>
        /// Determines if the provided <see cref="UnitTag"/> is valid.
        /// </summary>
        /// <param name="quantityTag">The <see cref="QuantityTag"/>.</param>
        /// <param name="unitTag">An optional <see cref="UnitTag"/>, if omitted only the quantity will be verified.</param>
        /// <returns>True if the <paramref name="quantityTag"/> hat the optional <paramref name="unitTag"/> is valid, false otherwise.</returns>
        public bool IsValidUnit(QuantityTag quantityTag, UnitTag? unitTag)
        {
            var database = m_unitDatabaseSession.Database.Value;
            // When no unit is given, only the existence of the quantity is checked.
            if (unitTag is null)
            {
                return database.QuantityUnitDefinitions.ContainsKey(quantityTag);
            }

            // The unit has to be known and also belong to this quantity. A unit known only under
            // another quantity gives false.
            return database.UnitDefinitions.TryGetValue(unitTag.Value, out var unitDefinition) &&
                   unitDefinition.QuantityTag == quantityTag;
        }

        [Obsolete("Use database tags instead.")]
        public bool IsValidUnit(Quantity quantity, Unit unit)
        {
            return UnitsDatabase.IsValidUnit(quantity, unit);
        }

        [Obsolete("Use database tags instead.")]
        public (bool, IUnitWithQuantity) TryCloneWithUnit(IUnitWithQuantity unitWithQuantity, Unit unit)
        {
            if (unitWithQuantity == null)
            {
                throw new ArgumentNullException(nameof(unitWithQuantity));
            }

            IUnitWithQuantity? unitWithUnitReference = null;
            var quantity = unitWithQuantity.Quantity;
            // An invalid unit gives (false, null) and does not throw.
            if (IsValidUnit(quantity, unit))
            {
                unitWithUnitReference = new UnitWithQuantity(unit, quantity, this);
            }

            return (unitWithUnitReference != null, unitWithUnitReference);
        }

        /// <summary>
        /// Get all the <see cref="IUnitDefinition"/> for the specified <paramref name="quantityTag"/>.
        /// </summary>
        /// <param name="database">The <see cref="IUnitDatabaseDefinition"/> to retrieve the defined data.</param>
        /// <param name="quantityTag">The <see cref="QuantityTag"/>.</param>
        /// <returns>A list of <see cref="IUnitDefinition"/> for the provided <paramref name="quantityTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the <paramref name="quantityTag"/> is not supported.</exception>
        [return: Localizable(false)]
        private static IReadOnlyList<IUnitDefinition> GetQuantity(
            IUnitDatabaseDefinition database,
            QuantityTag quantityTag)
        {
            if (!database.QuantityUnitDefinitions.TryGetValue(quantityTag, out var quantity))
            {
                throw new NotSupportedException($"{quantityTag} is not a supported quantity.");
            }

            return quantity;
        }

        /// <summary>
        /// Gets the <see cref="IUnitDefinition"/> for the provided <paramref name="unitTag"/>.
        /// </summary>
        /// <param name="database">The <see cref="IUnitDatabaseDefinition"/> to retrieve the defined data.</param>
        /// <param name="unitTag">The <see cref="UnitTag"/>.</param>
        /// <returns>The <see cref="IUnitDefinition"/> for the <paramref name="unitTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the <paramref name="unitTag"/> is not supported.</exception>
        private static IUnitDefinition GetUnit(IUnitDatabaseDefinition database, UnitTag unitTag)
        {
            if (!database.UnitDefinitions.TryGetValue(unitTag, out var unit))
            {
                throw new NotSupportedException($"{unitTag} is not a supported unit.");
            }

            return unit;
        }

        private static IUnitDefinition GetUnit(IUnitDatabaseDefinition database, UnitTag unitTag, QuantityTag quantityTag)
        {
            var unit = GetUnit(database, unitTag);
            if (unit.QuantityTag != quantityTag)
            {
                throw new NotSupportedException($"{unit.UnitTag} is not a valid unit for quantity {quantityTag}.");
            }

            return unit;
        }

        /// <summary>
        /// Gets the <see cref="IUnitDefinition"/>s for the starting and end unit of a conversion.
        /// </summary>
        /// <param name="database">The <see cref="IUnitDatabaseDefinition"/> to retrieve the defined data.</param>
        /// <param name="startUnitTag">The starting <see cref="UnitTag"/> of the conversion.</param>
        /// <param name="endUnitTag">The ending <see cref="UnitTag"/> of the conversion.</param>
        /// <returns>A tuple containing the starting and ending <see cref="IUnitDefinition"/>s of the conversion.</returns>
        /// <exception cref="NotSupportedException">Thrown if either <paramref name="startUnitTag"/> or <paramref name="endUnitTag"/> are not supported.</exception>
        private static (IUnitDefinition startUnit, IUnitDefinition endUnit) GetUnits(
            IUnitDatabaseDefinition database,
            UnitTag startUnitTag,
            UnitTag? endUnitTag)
        {
            var startUnit = GetUnit(database, startUnitTag);
            // A null end tag means the first unit listed for the start quantity, which GetSiUnit
            // also treats as the SI unit. A given end tag has to belong to the start unit's
            // quantity, otherwise NotSupportedException is thrown.
            var endUnit = endUnitTag!.HasValue ? GetUnit(database, endUnitTag.Value, startUnit.QuantityTag) : database.QuantityUnitDefinitions[startUnit.QuantityTag][0];
            return (startUnit, endUnit);
        }

        /// <summary>
        /// Gets the <see cref="IUnitDisplayProperties"/> for the specified <paramref name="unitTag"/>.
        /// </summary>
        /// <param name="database">The <see cref="IUnitDatabaseDefinition"/> to retrieve the defined data.</param>
        /// <param name="unitTag">The <see cref="UnitTag"/>.</param>
        /// <returns>The <see cref="IUnitDisplayProperties"/> for the <paramref name="unitTag"/>.</returns>
        /// <exception cref="NotSupportedException">Thrown when the <paramref name="unitTag"/> is not supported.</exception>
        private IUnitDisplayProperties GetUnitDisplayProperties(IUnitDatabaseDefinition database, UnitTag unitTag)
        {
            var unit = GetUnit(database, unitTag);
            return m_unitDisplayPropertiesRepository.Value.GetDisplayProperties(unit.UnitTag);
        }

        private static double Convert(
            double value,
            IUnitDefinition startUnit,
            IUnitDefinition endUnit)
        {
            // The value goes to SI and back: multiply by the start gain, add the start offset,
            // subtract the end offset, divide by the end gain. With a start gain of 1 and offset
            // of 273.15 and an SI end unit (gain 1, offset 0), 20 becomes 293.15. A zero end gain
            // gives infinity or NaN and does not throw.
            var siValue = ((value * startUnit.SiGain) + startUnit.SiOffset - endUnit.SiOffset) / endUnit.SiGain;
            return siValue;
        }

        private static (double gain, double offset) GetConversion(
            IUnitDefinition startUnit,
            IUnitDefinition endUnit)
        {
            double gain, offset;
            // Units that match get the identity pair, so a division by the end gain is avoided and
            // there is no rounding.
            if (startUnit.Matches(endUnit))
            {
                gain = 1;
                offset = 0;
            }
            else
            {
                // Gain and offset are such that converted = value * gain + offset, which gives the
                // same result as Convert. With a start gain of 2, a start offset of 10, an end
                // gain of 4 and an end offset of 2, the gain is 0.5 and the offset is 2.
                gain = startUnit.SiGain / endUnit.SiGain;
                offset = (startUnit.SiOffset - endUnit.SiOffset) / endUnit.SiGain;
            }

            return (gain, offset);
        }
    }
}
