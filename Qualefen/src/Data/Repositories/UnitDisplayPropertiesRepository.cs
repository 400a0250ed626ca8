/*
 * Maps unit tags to display-properties objects and serves them to callers. The constructor gets an
 * empty dictionary from the injected dictionary factory. Populate then runs one method per
 * physical quantity, and each of these fills entries by calling the injected properties factory
 * with a pair of resource member names. After construction, GetDisplayProperties reads that same
 * dictionary and Register writes to it, so the one field is the only state shared across the
 * class. A tag resolves only if population or a later Register call stored an entry under an equal
 * key.
 */
namespace Qualefen.Data.Repositories
{
    using Qualefen.Extensions;

    using GalriRa.Tags;
    using GalriRa.Tags.Schema;
    using System;
    using System.Collections.Generic;

    using Collections.Generic.Factories;
    using LocalizedResource = Resources;

    /// <summary>
    /// Besides the dictionary field, the class holds nothing. Everything it can answer comes from
    /// the constructor's population pass plus whatever Register has added or replaced since.
    /// </summary>
    public class UnitDisplayPropertiesRepository
      : IUnitDisplayPropertiesRepository
    {
        /// <summary>
        /// Population runs inside the constructor, so an instance is fully filled before any caller
        /// can reach it. The properties factory is used only during this pass and is never stored
        /// in a field. Later changes therefore come only through Register, which takes ready-made
        /// values.
        /// </summary>
        public UnitDisplayPropertiesRepository(IDictionaryFactory dictionaryFactory,
          UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            // Both arguments go through ThrowHelper.ThrowIfNull ahead of any other use. The
            // dictionary is created and filled only after both of these calls return.
            ThrowHelper.ThrowIfNull(dictionaryFactory, nameof(dictionaryFactory));
            ThrowHelper.ThrowIfNull(unitDisplayPropertiesFactory, nameof(unitDisplayPropertiesFactory));

            // The concrete dictionary comes from the injected factory, so key equality,
            // enumeration order and behaviour under concurrent use are whatever that factory
            // supplies. This class relies only on the IDictionary indexer and TryGetValue.
            m_unitDisplayPropertiesCache = dictionaryFactory.Create<UnitTag, IUnitDisplayProperties>();

            // This call must follow the field assignment above, because every Populate method
            // writes through m_unitDisplayPropertiesCache. If the two lines were swapped, the
            // field would still be null when the first entry is written.
            Populate(unitDisplayPropertiesFactory);
        }

        /// <summary>
        /// Lookup is exact, with no fallback to a group's SI entry or to UnitTags.None. For
        /// example, GetDisplayProperties(UnitTags.Kelvin) returns the object that the factory built
        /// from "Unit_KelvinAbbreviation" and "Unit_KelvinDescription", unless Register has since
        /// replaced it.
        /// </summary>
        public IUnitDisplayProperties GetDisplayProperties(UnitTag unitTag)
        {
            // TryGetValue is used instead of the indexer, so a missing tag ends in the
            // ArgumentException below, which names the tag. Reading the indexer directly would
            // instead raise the KeyNotFoundException that the IDictionary contract specifies for
            // absent keys.
            if (!m_unitDisplayPropertiesCache.TryGetValue(unitTag, out var properties))
            {
                // The tag is interpolated, so the message text depends on UnitTag's ToString.
                // nameof keeps the interface name in the message in step with renames. Callers
                // that catch this should expect ArgumentException, not KeyNotFoundException.
                throw new ArgumentException($"{unitTag} does not have a matching {nameof(IUnitDisplayProperties)}.");
            }

            // The stored object is returned directly, with no copy made here. Every caller asking
            // for the same tag gets the same reference until Register replaces it.
            return properties;
        }

        /// <summary>
        /// Register both adds unseen tags and replaces existing ones, including those written
        /// during construction. For example, Register(UnitTags.Metre, x) makes every later
        /// GetDisplayProperties(UnitTags.Metre) return x. LengthSI, which was populated with the
        /// same resource names, keeps its own separate entry.
        /// </summary>
        public void Register(UnitTag unitTag, IUnitDisplayProperties unitDisplayProperties)
        {
            // Indexer assignment, not Add, is what makes a repeated tag overwrite instead of fail.
            // Under the IDictionary contract, Add would throw ArgumentException for any tag
            // already populated in the constructor.
            m_unitDisplayPropertiesCache[unitTag] = unitDisplayProperties;
        }

        /// <summary>
        /// Each group method writes its own set of tags. Call order matters only if two tags
        /// compare equal, since the later assignment would then replace the earlier one. Whatever
        /// is written here can still be replaced afterwards through Register.
        /// </summary>
        private void Populate(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            // UnitTags.None is written here like any other tag, so looking it up returns
            // properties rather than raising the ArgumentException in GetDisplayProperties.
            PopulateMiscellaneous(unitDisplayPropertiesFactory);
            PopulateAreas(unitDisplayPropertiesFactory);
            PopulateVolumetricFlowRates(unitDisplayPropertiesFactory);
            PopulateLengths(unitDisplayPropertiesFactory);
            // Apart from the miscellaneous group, every group called here begins by writing its SI
            // tag. Each SI entry reuses the resource pair of one named unit in the same group.
            PopulateVolumes(unitDisplayPropertiesFactory);
            PopulateVelocities(unitDisplayPropertiesFactory);
            PopulateTemperatures(unitDisplayPropertiesFactory);
            PopulateRelativeTemperatures(unitDisplayPropertiesFactory);
            PopulateRelativeTimes(unitDisplayPropertiesFactory);
            PopulateAngles(unitDisplayPropertiesFactory);
            PopulateAngularVelocities(unitDisplayPropertiesFactory);
            PopulatePressures(unitDisplayPropertiesFactory);
            PopulateAccelerations(unitDisplayPropertiesFactory);
            PopulateVoltages(unitDisplayPropertiesFactory);
            PopulateCurrents(unitDisplayPropertiesFactory);
            PopulateMasses(unitDisplayPropertiesFactory);
            PopulateForces(unitDisplayPropertiesFactory);
            PopulateTorques(unitDisplayPropertiesFactory);
            PopulateProportions(unitDisplayPropertiesFactory);
            PopulateFuelConsumptions(unitDisplayPropertiesFactory);
            PopulatePowers(unitDisplayPropertiesFactory);
            PopulateEnergies(unitDisplayPropertiesFactory);
            PopulateUnixTime(unitDisplayPropertiesFactory);
            PopulateResistances(unitDisplayPropertiesFactory);
            PopulateFrequencies(unitDisplayPropertiesFactory);
            // Angular accelerations come last. Only tags written by some call in this list, or
            // later by Register, can be resolved.
            PopulateAngularAccelerations(unitDisplayPropertiesFactory);
        }

        /// <summary>
        /// The factory receives the strings "Unit_NoneAbbreviation" and "Unit_NoneDescription",
        /// which are member names and not resource text. Whether and when those names are turned
        /// into displayed text is left to the factory.
        /// </summary>
        private void PopulateMiscellaneous(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.None] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NoneAbbreviation),
              nameof(LocalizedResource.Unit_NoneDescription));
        }

        /// <summary>
        /// AreaSI is written first with the SquareMetre names, and SquareMetre repeats that pair
        /// further down. The two tags therefore display identically even though they are separate
        /// keys.
        /// </summary>
        private void PopulateAreas(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            // The factory is called separately for AreaSI and for SquareMetre. Whether the two
            // tags end up sharing one object depends on the factory, not on this code.
            m_unitDisplayPropertiesCache[UnitTags.AreaSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareMetreAbbreviation),
              nameof(LocalizedResource.Unit_SquareMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareMillimetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareMillimetreAbbreviation),
              nameof(LocalizedResource.Unit_SquareMillimetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareCentimetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareCentimetreAbbreviation),
              nameof(LocalizedResource.Unit_SquareCentimetreDescription));

            // This pair must stay identical to the AreaSI pair above. Editing only one of them
            // would make the SI tag and the named unit display differently.
            m_unitDisplayPropertiesCache[UnitTags.SquareMetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareMetreAbbreviation),
              nameof(LocalizedResource.Unit_SquareMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareKilometre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareKilometreAbbreviation),
              nameof(LocalizedResource.Unit_SquareKilometreDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareInch] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareInchAbbreviation),
              nameof(LocalizedResource.Unit_SquareInchDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareFoot] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareFootAbbreviation),
              nameof(LocalizedResource.Unit_SquareFootDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareYard] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareYardAbbreviation),
              nameof(LocalizedResource.Unit_SquareYardDescription));

            m_unitDisplayPropertiesCache[UnitTags.SquareMile] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SquareMileAbbreviation),
              nameof(LocalizedResource.Unit_SquareMileDescription));
        }

        /// <summary>
        /// Flow rates follow the same pattern. VolumetricFlowRateSI gets the
        /// cubic-metres-per-second names, and the CubicMetresPerSecond entry below repeats them.
        /// </summary>
        private void PopulateVolumetricFlowRates(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.VolumetricFlowRateSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresPerSecondDescription));

            // The rate units are written in triples: per second, per minute and per hour. Each
            // rate has its own resource pair, so each tag shows its own time base.
            m_unitDisplayPropertiesCache[UnitTags.LitresPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_LitresPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_LitresPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.LitresPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_LitresPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_LitresPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.LitresPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_LitresPerHourAbbreviation),
              nameof(LocalizedResource.Unit_LitresPerHourDescription));

            // Gallon-based and USGallon-based rates use different tags and different resource
            // names. They never share an entry, and each displays its own text.
            m_unitDisplayPropertiesCache[UnitTags.GallonsPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GallonsPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_GallonsPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.GallonsPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GallonsPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_GallonsPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.GallonsPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GallonsPerHourAbbreviation),
              nameof(LocalizedResource.Unit_GallonsPerHourDescription));

            m_unitDisplayPropertiesCache[UnitTags.USGallonsPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USGallonsPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_USGallonsPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.USGallonsPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USGallonsPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_USGallonsPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.USGallonsPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USGallonsPerHourAbbreviation),
              nameof(LocalizedResource.Unit_USGallonsPerHourDescription));

            // This entry duplicates the VolumetricFlowRateSI pair. Keep the two in step if either
            // key changes.
            m_unitDisplayPropertiesCache[UnitTags.CubicMetresPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicMetresPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicMetresPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresPerHourAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresPerHourDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicInchesPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicInchesPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CubicInchesPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicInchesPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicInchesPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_CubicInchesPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicInchesPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicInchesPerHourAbbreviation),
              nameof(LocalizedResource.Unit_CubicInchesPerHourDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicFeetPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicFeetPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CubicFeetPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicFeetPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicFeetPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_CubicFeetPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicFeetPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicFeetPerHourAbbreviation),
              nameof(LocalizedResource.Unit_CubicFeetPerHourDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicYardsPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicYardsPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CubicYardsPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicYardsPerMinute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicYardsPerMinuteAbbreviation),
              nameof(LocalizedResource.Unit_CubicYardsPerMinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicYardsPerHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicYardsPerHourAbbreviation),
              nameof(LocalizedResource.Unit_CubicYardsPerHourDescription));
        }

        /// <summary>
        /// LengthSI and Metre share the Metre resource pair. The other lengths are not written in
        /// size order, but order has no effect on lookup.
        /// </summary>
        private void PopulateLengths(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.LengthSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MetreAbbreviation),
              nameof(LocalizedResource.Unit_MetreDescription));

            // This entry is written with the same names as LengthSI. The two remain separate keys,
            // so Register can change either one alone.
            m_unitDisplayPropertiesCache[UnitTags.Metre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MetreAbbreviation),
              nameof(LocalizedResource.Unit_MetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Feet] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FeetAbbreviation),
              nameof(LocalizedResource.Unit_FeetDescription));

            m_unitDisplayPropertiesCache[UnitTags.Inch] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_InchAbbreviation),
              nameof(LocalizedResource.Unit_InchDescription));

            m_unitDisplayPropertiesCache[UnitTags.Mile] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MileAbbreviation),
              nameof(LocalizedResource.Unit_MileDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilometre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilometreAbbreviation),
              nameof(LocalizedResource.Unit_KilometreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Millimetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MillimetreAbbreviation),
              nameof(LocalizedResource.Unit_MillimetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.NauticalMile] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NauticalMileAbbreviation),
              nameof(LocalizedResource.Unit_NauticalMileDescription));

            m_unitDisplayPropertiesCache[UnitTags.Fathom] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FathomAbbreviation),
              nameof(LocalizedResource.Unit_FathomDescription));

            m_unitDisplayPropertiesCache[UnitTags.Micrometre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MicrometreAbbreviation),
              nameof(LocalizedResource.Unit_MicrometreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Centimetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CentimetreAbbreviation),
              nameof(LocalizedResource.Unit_CentimetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Yard] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_YardAbbreviation),
              nameof(LocalizedResource.Unit_YardDescription));
        }

        /// <summary>
        /// VolumeSI and Metre_3 both use the CubicMetres names. The other volumes each have their
        /// own pair.
        /// </summary>
        private void PopulateVolumes(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.VolumeSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresDescription));

            m_unitDisplayPropertiesCache[UnitTags.Metre_3] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicMetresAbbreviation),
              nameof(LocalizedResource.Unit_CubicMetresDescription));

            m_unitDisplayPropertiesCache[UnitTags.Litre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_LitreAbbreviation),
              nameof(LocalizedResource.Unit_LitreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Gallon] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GallonAbbreviation),
              nameof(LocalizedResource.Unit_GallonDescription));

            m_unitDisplayPropertiesCache[UnitTags.USGallon] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USGallonAbbreviation),
              nameof(LocalizedResource.Unit_USGallonDescription));

            m_unitDisplayPropertiesCache[UnitTags.USPint] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USPintAbbreviation),
              nameof(LocalizedResource.Unit_USPintDescription));

            // The tag is named CC while its resources are named CubicCentimetre. Searching for one
            // name will not find the other.
            m_unitDisplayPropertiesCache[UnitTags.CC] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicCentimetreAbbreviation),
              nameof(LocalizedResource.Unit_CubicCentimetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicInch] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicInchAbbreviation),
              nameof(LocalizedResource.Unit_CubicInchDescription));

            m_unitDisplayPropertiesCache[UnitTags.CubicFoot] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CubicFootAbbreviation),
              nameof(LocalizedResource.Unit_CubicFootDescription));
        }

        /// <summary>
        /// VelocitySI reuses the Mps pair. Mach and Knot get their own resource pairs like every
        /// other velocity here.
        /// </summary>
        private void PopulateVelocities(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.VelocitySI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MpsAbbreviation),
              nameof(LocalizedResource.Unit_MpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.Mps] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MpsAbbreviation),
              nameof(LocalizedResource.Unit_MpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.Mph] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MphAbbreviation),
              nameof(LocalizedResource.Unit_MphDescription));

            m_unitDisplayPropertiesCache[UnitTags.Fps] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FpsAbbreviation),
              nameof(LocalizedResource.Unit_FpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kph] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KphAbbreviation),
              nameof(LocalizedResource.Unit_KphDescription));

            m_unitDisplayPropertiesCache[UnitTags.Ips] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_IpsAbbreviation),
              nameof(LocalizedResource.Unit_IpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.MMps] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MMpsAbbreviation),
              nameof(LocalizedResource.Unit_MMpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.Fpm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FpmAbbreviation),
              nameof(LocalizedResource.Unit_FpmDescription));

            m_unitDisplayPropertiesCache[UnitTags.Mach] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MachAbbreviation),
              nameof(LocalizedResource.Unit_MachDescription));

            m_unitDisplayPropertiesCache[UnitTags.Knot] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KnotAbbreviation),
              nameof(LocalizedResource.Unit_KnotDescription));
        }

        /// <summary>
        /// TemperatureSI and Kelvin share the Kelvin names. Absolute temperatures are kept apart
        /// from the relative ones written next.
        /// </summary>
        private void PopulateTemperatures(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.TemperatureSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KelvinAbbreviation),
              nameof(LocalizedResource.Unit_KelvinDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kelvin] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KelvinAbbreviation),
              nameof(LocalizedResource.Unit_KelvinDescription));

            m_unitDisplayPropertiesCache[UnitTags.Centigrade] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CentigradeAbbreviation),
              nameof(LocalizedResource.Unit_CentigradeDescription));

            m_unitDisplayPropertiesCache[UnitTags.Fahrenheit] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FahrenheitAbbreviation),
              nameof(LocalizedResource.Unit_FahrenheitDescription));
        }

        /// <summary>
        /// Relative temperatures use the Delta resource names, so DeltaKelvin displays differently
        /// from Kelvin. Choosing the wrong tag family would show an absolute unit for a difference.
        /// </summary>
        private void PopulateRelativeTemperatures(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.RelativeTemperatureSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DeltaKelvinAbbreviation),
              nameof(LocalizedResource.Unit_DeltaKelvinDescription));

            m_unitDisplayPropertiesCache[UnitTags.DeltaKelvin] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DeltaKelvinAbbreviation),
              nameof(LocalizedResource.Unit_DeltaKelvinDescription));

            m_unitDisplayPropertiesCache[UnitTags.DeltaCentigrade] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DeltaCentigradeAbbreviation),
              nameof(LocalizedResource.Unit_DeltaCentigradeDescription));

            m_unitDisplayPropertiesCache[UnitTags.DeltaFahrenheit] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DeltaFahrenheitAbbreviation),
              nameof(LocalizedResource.Unit_DeltaFahrenheitDescription));
        }

        /// <summary>
        /// Despite the method name, the SI tag written here is TimeSI, paired with the Second
        /// names. The sub-second units each have their own pair.
        /// </summary>
        private void PopulateRelativeTimes(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.TimeSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SecondAbbreviation),
              nameof(LocalizedResource.Unit_SecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Second] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_SecondAbbreviation),
              nameof(LocalizedResource.Unit_SecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Minute] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MinuteAbbreviation),
              nameof(LocalizedResource.Unit_MinuteDescription));

            m_unitDisplayPropertiesCache[UnitTags.Hour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_HourAbbreviation),
              nameof(LocalizedResource.Unit_HourDescription));

            m_unitDisplayPropertiesCache[UnitTags.Microsecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MicrosecondAbbreviation),
              nameof(LocalizedResource.Unit_MicrosecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Millisecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MillisecondAbbreviation),
              nameof(LocalizedResource.Unit_MillisecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Nanosecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NanosecondAbbreviation),
              nameof(LocalizedResource.Unit_NanosecondDescription));
        }

        /// <summary>
        /// AngleSI reuses the Radian pair. DegreeAtdc and DegreeBtdc have resource pairs distinct
        /// from plain Degree, so the three tags display differently.
        /// </summary>
        private void PopulateAngles(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.AngleSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RadianAbbreviation),
              nameof(LocalizedResource.Unit_RadianDescription));

            m_unitDisplayPropertiesCache[UnitTags.Radian] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RadianAbbreviation),
              nameof(LocalizedResource.Unit_RadianDescription));

            m_unitDisplayPropertiesCache[UnitTags.Degree] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DegreeAbbreviation),
              nameof(LocalizedResource.Unit_DegreeDescription));

            m_unitDisplayPropertiesCache[UnitTags.DegreeAtdc] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DegreeAtdcAbbreviation),
              nameof(LocalizedResource.Unit_DegreeAtdcDescription));

            m_unitDisplayPropertiesCache[UnitTags.DegreeBtdc] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DegreeBtdcAbbreviation),
              nameof(LocalizedResource.Unit_DegreeBtdcDescription));
        }

        /// <summary>
        /// AngularVelocitySI shares the RadianPerSecond names. Rpm, Rps and Krpm are separate tags
        /// with separate resource pairs.
        /// </summary>
        private void PopulateAngularVelocities(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.AngularVelocitySI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RadianPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_RadianPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.RadianPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RadianPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_RadianPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Rpm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RpmAbbreviation),
              nameof(LocalizedResource.Unit_RpmDescription));

            m_unitDisplayPropertiesCache[UnitTags.Rps] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_RpsAbbreviation),
              nameof(LocalizedResource.Unit_RpsDescription));

            m_unitDisplayPropertiesCache[UnitTags.DegreesPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_DegreesPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_DegreesPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.Krpm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KrpmAbbreviation),
              nameof(LocalizedResource.Unit_KrpmDescription));
        }

        /// <summary>
        /// PressureSI and Pascal share the Pascal names. Kilopascal and MegaPascal are independent
        /// entries with their own text.
        /// </summary>
        private void PopulatePressures(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.PressureSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PascalAbbreviation),
              nameof(LocalizedResource.Unit_PascalDescription));

            m_unitDisplayPropertiesCache[UnitTags.Pascal] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PascalAbbreviation),
              nameof(LocalizedResource.Unit_PascalDescription));

            m_unitDisplayPropertiesCache[UnitTags.Psi] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PsiAbbreviation),
              nameof(LocalizedResource.Unit_PsiDescription));

            m_unitDisplayPropertiesCache[UnitTags.InHg] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_InHgAbbreviation),
              nameof(LocalizedResource.Unit_InHgDescription));

            m_unitDisplayPropertiesCache[UnitTags.Bar] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_BarAbbreviation),
              nameof(LocalizedResource.Unit_BarDescription));

            m_unitDisplayPropertiesCache[UnitTags.Millibar] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MillibarAbbreviation),
              nameof(LocalizedResource.Unit_MillibarDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilopascal] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilopascalAbbreviation),
              nameof(LocalizedResource.Unit_KilopascalDescription));

            m_unitDisplayPropertiesCache[UnitTags.InH2O] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_InH2OAbbreviation),
              nameof(LocalizedResource.Unit_InH2ODescription));

            m_unitDisplayPropertiesCache[UnitTags.MegaPascal] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MegaPascalAbbreviation),
              nameof(LocalizedResource.Unit_MegaPascalDescription));
        }

        /// <summary>
        /// AccelerationSI shares the Mps_2 names. G, Fps_2 and MMps_2 each resolve to their own
        /// resource pair.
        /// </summary>
        private void PopulateAccelerations(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.AccelerationSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Mps_2Abbreviation),
              nameof(LocalizedResource.Unit_Mps_2Description));

            m_unitDisplayPropertiesCache[UnitTags.Mps_2] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Mps_2Abbreviation),
              nameof(LocalizedResource.Unit_Mps_2Description));

            m_unitDisplayPropertiesCache[UnitTags.G] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GAbbreviation),
              nameof(LocalizedResource.Unit_GDescription));

            m_unitDisplayPropertiesCache[UnitTags.Fps_2] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Fps_2Abbreviation),
              nameof(LocalizedResource.Unit_Fps_2Description));

            m_unitDisplayPropertiesCache[UnitTags.MMps_2] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MMps_2Abbreviation),
              nameof(LocalizedResource.Unit_MMps_2Description));
        }

        /// <summary>
        /// VoltageSI shares the Volt names. The millivolt, microvolt and kilovolt entries follow
        /// with their own pairs.
        /// </summary>
        private void PopulateVoltages(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.VoltageSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_VoltAbbreviation),
              nameof(LocalizedResource.Unit_VoltDescription));

            m_unitDisplayPropertiesCache[UnitTags.Volt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_VoltAbbreviation),
              nameof(LocalizedResource.Unit_VoltDescription));

            m_unitDisplayPropertiesCache[UnitTags.Millivolt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MillivoltAbbreviation),
              nameof(LocalizedResource.Unit_MillivoltDescription));

            m_unitDisplayPropertiesCache[UnitTags.Microvolt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MicrovoltAbbreviation),
              nameof(LocalizedResource.Unit_MicrovoltDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilovolt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilovoltAbbreviation),
              nameof(LocalizedResource.Unit_KilovoltDescription));
        }

        /// <summary>
        /// CurrentSI shares the Amp names. Milliamp and Microamp follow with their own pairs.
        /// </summary>
        private void PopulateCurrents(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.CurrentSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_AmpAbbreviation),
              nameof(LocalizedResource.Unit_AmpDescription));

            m_unitDisplayPropertiesCache[UnitTags.Amp] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_AmpAbbreviation),
              nameof(LocalizedResource.Unit_AmpDescription));

            m_unitDisplayPropertiesCache[UnitTags.Milliamp] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MilliampAbbreviation),
              nameof(LocalizedResource.Unit_MilliampDescription));

            m_unitDisplayPropertiesCache[UnitTags.Microamp] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MicroampAbbreviation),
              nameof(LocalizedResource.Unit_MicroampDescription));
        }

        /// <summary>
        /// MassSI shares the Kilogram names, not Gram. Tonne, Ton and USTon are three distinct keys
        /// with distinct resource pairs.
        /// </summary>
        private void PopulateMasses(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.MassSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilogramAbbreviation),
              nameof(LocalizedResource.Unit_KilogramDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilogram] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilogramAbbreviation),
              nameof(LocalizedResource.Unit_KilogramDescription));

            m_unitDisplayPropertiesCache[UnitTags.Milligram] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MilligramAbbreviation),
              nameof(LocalizedResource.Unit_MilligramDescription));

            m_unitDisplayPropertiesCache[UnitTags.Pound] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PoundAbbreviation),
              nameof(LocalizedResource.Unit_PoundDescription));

            m_unitDisplayPropertiesCache[UnitTags.Gram] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_GramAbbreviation),
              nameof(LocalizedResource.Unit_GramDescription));

            m_unitDisplayPropertiesCache[UnitTags.Tonne] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_TonneAbbreviation),
              nameof(LocalizedResource.Unit_TonneDescription));

            m_unitDisplayPropertiesCache[UnitTags.Ton] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_TonAbbreviation),
              nameof(LocalizedResource.Unit_TonDescription));

            m_unitDisplayPropertiesCache[UnitTags.USTon] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USTonAbbreviation),
              nameof(LocalizedResource.Unit_USTonDescription));
        }

        /// <summary>
        /// ForceSI shares the Newton names. The kilogram-, pound- and ton-force variants each get
        /// their own pair.
        /// </summary>
        private void PopulateForces(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.ForceSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NewtonAbbreviation),
              nameof(LocalizedResource.Unit_NewtonDescription));

            m_unitDisplayPropertiesCache[UnitTags.Newton] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NewtonAbbreviation),
              nameof(LocalizedResource.Unit_NewtonDescription));

            m_unitDisplayPropertiesCache[UnitTags.KilogramForce] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilogramForceAbbreviation),
              nameof(LocalizedResource.Unit_KilogramForceDescription));

            m_unitDisplayPropertiesCache[UnitTags.PoundForce] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PoundForceAbbreviation),
              nameof(LocalizedResource.Unit_PoundForceDescription));

            m_unitDisplayPropertiesCache[UnitTags.TonneForce] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_TonneForceAbbreviation),
              nameof(LocalizedResource.Unit_TonneForceDescription));

            m_unitDisplayPropertiesCache[UnitTags.TonForce] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_TonForceAbbreviation),
              nameof(LocalizedResource.Unit_TonForceDescription));

            m_unitDisplayPropertiesCache[UnitTags.USTonForce] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USTonForceAbbreviation),
              nameof(LocalizedResource.Unit_USTonForceDescription));
        }

        /// <summary>
        /// TorqueSI shares the NewtonMetre names. PoundalFoot and PoundForceFoot are different tags
        /// that display different text.
        /// </summary>
        private void PopulateTorques(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.TorqueSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NewtonMetreAbbreviation),
              nameof(LocalizedResource.Unit_NewtonMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.NewtonMetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_NewtonMetreAbbreviation),
              nameof(LocalizedResource.Unit_NewtonMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.KilogramForceMetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilogramForceMetreAbbreviation),
              nameof(LocalizedResource.Unit_KilogramForceMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.PoundalFoot] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PoundalFootAbbreviation),
              nameof(LocalizedResource.Unit_PoundalFootDescription));

            m_unitDisplayPropertiesCache[UnitTags.PoundForceFoot] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PoundForceFootAbbreviation),
              nameof(LocalizedResource.Unit_PoundForceFootDescription));
        }

        /// <summary>
        /// ProportionSI and PartsPerOne share the PartsPerOne names. Percent and PartsPerMillion
        /// are separate entries.
        /// </summary>
        private void PopulateProportions(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.ProportionSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PartsPerOneAbbreviation),
              nameof(LocalizedResource.Unit_PartsPerOneDescription));

            m_unitDisplayPropertiesCache[UnitTags.PartsPerOne] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PartsPerOneAbbreviation),
              nameof(LocalizedResource.Unit_PartsPerOneDescription));

            m_unitDisplayPropertiesCache[UnitTags.Percent] = unitDisplayPropertiesFactory(nameof(LocalizedResource.UnitPercentAbbreviation),
              nameof(LocalizedResource.Unit_PercentDescription));

            m_unitDisplayPropertiesCache[UnitTags.PartsPerMillion] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_PartsPerMillionAbbreviation),
              nameof(LocalizedResource.Unit_PartsPerMillionDescription));
        }

        /// <summary>
        /// FuelConsumptionSI shares the MetrePerCubicMetre names. USMpg and Mpg are distinct tags
        /// with distinct resource pairs.
        /// </summary>
        private void PopulateFuelConsumptions(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.FuelConsumptionSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MetrePerCubicMetreAbbreviation),
              nameof(LocalizedResource.Unit_MetrePerCubicMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.MetrePerCubicMetre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MetrePerCubicMetreAbbreviation),
              nameof(LocalizedResource.Unit_MetrePerCubicMetreDescription));

            m_unitDisplayPropertiesCache[UnitTags.USMpg] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_USMpgAbbreviation),
              nameof(LocalizedResource.Unit_USMpgDescription));

            m_unitDisplayPropertiesCache[UnitTags.KilometrePerLitre] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilometrePerLitreAbbreviation),
              nameof(LocalizedResource.Unit_KilometrePerLitreDescription));

            m_unitDisplayPropertiesCache[UnitTags.Mpg] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MpgAbbreviation),
              nameof(LocalizedResource.Unit_MpgDescription));
        }

        /// <summary>
        /// PowerSI shares the Watt names. The calorie-based rates are written after the mechanical
        /// ones but resolve independently.
        /// </summary>
        private void PopulatePowers(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.PowerSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_WattAbbreviation),
              nameof(LocalizedResource.Unit_WattDescription));

            m_unitDisplayPropertiesCache[UnitTags.Watt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_WattAbbreviation),
              nameof(LocalizedResource.Unit_WattDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilowatt] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilowattAbbreviation),
              nameof(LocalizedResource.Unit_KilowattDescription));

            m_unitDisplayPropertiesCache[UnitTags.Horsepower] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_HorsepowerAbbreviation),
              nameof(LocalizedResource.Unit_HorsepowerDescription));

            m_unitDisplayPropertiesCache[UnitTags.FootPoundalPerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FootPoundalPerSecondAbbreviation),
              nameof(LocalizedResource.Unit_FootPoundalPerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.CaloriePerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CaloriePerSecondAbbreviation),
              nameof(LocalizedResource.Unit_CaloriePerSecondDescription));

            m_unitDisplayPropertiesCache[UnitTags.KilocaloriePerSecond] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilocaloriePerSecondAbbreviation),
              nameof(LocalizedResource.Unit_KilocaloriePerSecondDescription));
        }

        /// <summary>
        /// EnergySI shares the Joule names. KilowattHour, FootPoundal, Calorie and Kilocalorie each
        /// get their own pair.
        /// </summary>
        private void PopulateEnergies(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.EnergySI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_JouleAbbreviation),
              nameof(LocalizedResource.Unit_JouleDescription));

            m_unitDisplayPropertiesCache[UnitTags.Joule] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_JouleAbbreviation),
              nameof(LocalizedResource.Unit_JouleDescription));

            m_unitDisplayPropertiesCache[UnitTags.KilowattHour] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilowattHourAbbreviation),
              nameof(LocalizedResource.Unit_KilowattHourDescription));

            m_unitDisplayPropertiesCache[UnitTags.FootPoundal] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_FootPoundalAbbreviation),
              nameof(LocalizedResource.Unit_FootPoundalDescription));

            m_unitDisplayPropertiesCache[UnitTags.Calorie] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_CalorieAbbreviation),
              nameof(LocalizedResource.Unit_CalorieDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilocalorie] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilocalorieAbbreviation),
              nameof(LocalizedResource.Unit_KilocalorieDescription));
        }

        /// <summary>
        /// This group writes only two tags, UnixTimeSI and UnixSeconds, and both use the
        /// UnixSeconds names.
        /// </summary>
        private void PopulateUnixTime(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.UnixTimeSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_UnixSecondsAbbreviation),
              nameof(LocalizedResource.Unit_UnixSecondsDescription));

            m_unitDisplayPropertiesCache[UnitTags.UnixSeconds] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_UnixSecondsAbbreviation),
              nameof(LocalizedResource.Unit_UnixSecondsDescription));
        }

        /// <summary>
        /// ResistanceSI shares the Ohm names. The scaled ohm units follow, each with its own pair.
        /// </summary>
        private void PopulateResistances(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.ResistanceSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_OhmAbbreviation),
              nameof(LocalizedResource.Unit_OhmDescription));

            m_unitDisplayPropertiesCache[UnitTags.Ohm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_OhmAbbreviation),
              nameof(LocalizedResource.Unit_OhmDescription));

            m_unitDisplayPropertiesCache[UnitTags.MegaOhm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MegaOhmAbbreviation),
              nameof(LocalizedResource.Unit_MegaOhmDescription));

            m_unitDisplayPropertiesCache[UnitTags.KiloOhm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KiloOhmAbbreviation),
              nameof(LocalizedResource.Unit_KiloOhmDescription));

            m_unitDisplayPropertiesCache[UnitTags.Milliohm] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MilliohmAbbreviation),
              nameof(LocalizedResource.Unit_MilliohmDescription));
        }

        /// <summary>
        /// FrequencySI shares the Hertz names. Megahertz is written before Kilohertz, which has no
        /// effect on lookup.
        /// </summary>
        private void PopulateFrequencies(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.FrequencySI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_HertzAbbreviation),
              nameof(LocalizedResource.Unit_HertzDescription));

            m_unitDisplayPropertiesCache[UnitTags.Hertz] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_HertzAbbreviation),
              nameof(LocalizedResource.Unit_HertzDescription));

            m_unitDisplayPropertiesCache[UnitTags.Megahertz] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_MegahertzAbbreviation),
              nameof(LocalizedResource.Unit_MegahertzDescription));

            m_unitDisplayPropertiesCache[UnitTags.Kilohertz] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_KilohertzAbbreviation),
              nameof(LocalizedResource.Unit_KilohertzDescription));
        }

        /// <summary>
        /// AngularAccelerationSI shares the Radianps_2 names. Degreeps_2 is the only other tag in
        /// this group.
        /// </summary>
        private void PopulateAngularAccelerations(UnitDisplayPropertiesFactory unitDisplayPropertiesFactory)
        {
            m_unitDisplayPropertiesCache[UnitTags.AngularAccelerationSI] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Radianps_2Abbreviation),
              nameof(LocalizedResource.Unit_Radianps_2Description));

            m_unitDisplayPropertiesCache[UnitTags.Radianps_2] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Radianps_2Abbreviation),
              nameof(LocalizedResource.Unit_Radianps_2Description));

            m_unitDisplayPropertiesCache[UnitTags.Degreeps_2] = unitDisplayPropertiesFactory(nameof(LocalizedResource.Unit_Degreeps_2Abbreviation),
              nameof(LocalizedResource.Unit_Degreeps_2Description));
        }

        /// <summary>
        /// readonly fixes only the reference. Its contents still change through Register after
        /// construction. The population pass, Register and GetDisplayProperties all work on this
        /// one dictionary.
        /// </summary>
        private readonly IDictionary<UnitTag, IUnitDisplayProperties> m_unitDisplayPropertiesCache;
    }
}
