/*
 * Keeps a two-way mapping between well-known channel tags and the alias names under which the same
 * channel may appear. RegisterAlias is the only writer: it appends each alias to the tag's list
 * and records the reverse alias-to-tag entry, so GetAliasesFor reads the forward dictionary while
 * TryGetTagFor reads the reverse one. The constructor fills both dictionaries with a fixed set of
 * known aliases, and later RegisterAlias or RegisterAliases calls add to that set. When one alias
 * is registered under two tags, it stays in both tags' lists, but the reverse lookup keeps only
 * the tag registered last.
 */
namespace GalriRa.AnalysisEngine.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Qualefen.Collections.Generic.Factories;
    using Qualefen.Extensions;
    using GalriRa.Tags;
    using static Qualefen.Extensions.StringExtensions;

    /// <summary>
    /// Represents a tag alias repository.
    /// </summary>
    public class ChannelAliasRepository : IChannelAliasRepository
    {
        /// <summary>
        /// The dictionary of aliases.
        /// </summary>
        private readonly IDictionary<string, IList<string>> m_aliases;

        /// <summary>
        /// A cache of alias to tag.
        /// </summary>
        private readonly IDictionary<string, string> m_aliasToTagCache;

        /// <summary>
        /// Pdr channel which reports odometer distance in meters.
        /// </summary>
        private const string s_pdrOdometerDistanceTag = "com.qualefen.channel.distance";

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelAliasRepository"/> class.
        /// </summary>
        /// <param name="dictionaryFactory">The <see cref="IDictionaryFactory"/> to use.</param>
        public ChannelAliasRepository(IDictionaryFactory dictionaryFactory)
        {
            ThrowHelper.ThrowIfNull(dictionaryFactory, nameof(dictionaryFactory));

            // Both dictionaries must exist before PopulateKnownAliases runs, because every
            // registration writes to both of them.
            m_aliases = dictionaryFactory.Create<string, IList<string>>();
            // Reverse index from alias to tag, kept in step with m_aliases by RegisterAlias, so
            // TryGetTagFor needs one lookup instead of scanning every list.
            m_aliasToTagCache = dictionaryFactory.Create<string, string>();

            PopulateKnownAliases();
        }

        /// <summary>
        /// Retrieves all of the alias' known for a specified tag.
        /// </summary>
        /// <param name="tag">The tag to find the aliases for.</param>
        /// <returns>An enumeration of aliases for the specified tag.</returns>
        public IEnumerable<string> GetAliasesFor(string tag)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));

            // An unknown tag yields an empty sequence, never null.
            var result = Enumerable.Empty<string>();

            if (m_aliases.TryGetValue(tag, out var collection))
            {
                // Returns a copy in registration order, so callers cannot add to or remove from
                // the stored list through the result.
                result = collection.ToArray();
            }

            return result;
        }

        /// <summary>
        /// Attempts to retrieve the known tag for the specified alias.
        /// </summary>
        /// <param name="aliasTag">The alias tag.</param>
        /// <returns>
        /// A <see cref="ValueTuple{T0, T1}"/> where the item 1 contains a boolean which determines if the tag was
        /// found and a string containing the well known tag for the alias or <c>null</c> if not found.
        /// </returns>
        public (bool success, string result) TryGetTagFor(string aliasTag)
        {
            aliasTag.ThrowIfNullOrWhiteSpace(nameof(aliasTag));

            // On a miss, the out value stays at its default, so the pair is (false, null).
            var success = m_aliasToTagCache.TryGetValue(aliasTag, out string result);

            return (success, result);
        }

        /// <summary>
        /// Registers a channel alias to a known tag.
        /// </summary>
        /// <param name="tag">The target tag.</param>
        /// <param name="channelAlias">The alias.</param>
        public void RegisterAlias(string tag, string channelAlias)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            channelAlias.ThrowIfNullOrWhiteSpace(nameof(channelAlias));

            // The list for a tag is created on its first alias, so a tag with no aliases never
            // appears as a key.
            if (!m_aliases.TryGetValue(tag, out var collection))
            {
                collection = new List<string>();
                m_aliases.Add(tag, collection);
            }

            // The duplicate check covers only this tag's list, so registering the same pair twice
            // does nothing. An alias already held by another tag is still added here.
            if (!collection.Contains(channelAlias))
            {
                collection.Add(channelAlias);
                // Indexer assignment overwrites any earlier tag for this alias, so the latest
                // registration wins the reverse lookup. For example, s_pdrOdometerDistanceTag is
                // registered first for OdometerDistance and then for Distance, so TryGetTagFor
                // returns Distance for it.
                m_aliasToTagCache[channelAlias] = tag;
            }
        }

        /// <summary>
        /// Registers a channel alias to a known tag.
        /// </summary>
        /// <param name="tag">The target tag.</param>
        /// <param name="aliases">The enumeration of aliases.</param>
        public void RegisterAliases(string tag, IEnumerable<string> aliases)
        {
            tag.ThrowIfNullOrWhiteSpace(nameof(tag));
            // Only the sequence is null-checked here. Each element is validated inside
            // RegisterAlias, so a blank element throws after the earlier elements are already
            // registered.
            ThrowHelper.ThrowIfNull(aliases, nameof(aliases));

            foreach (var alias in aliases)
            {
                RegisterAlias(tag, alias);
            }
        }

        /// <summary>
        /// A params convenience overload used by PopulateKnownAliases to list several aliases on
        /// one line.
        /// </summary>
        private void RegisterAliases(string tag, params string[] aliases)
        {
            // The cast is needed so that the IEnumerable overload is chosen. Passing the raw
            // string array would bind back to this params method and recurse without end.
            RegisterAliases(tag, (IEnumerable<string>)aliases);
        }

        /// <summary>
        /// Registration order matters here, because an alias shared by two tags resolves to
        /// whichever tag is registered last.
        /// </summary>
        private void PopulateKnownAliases()
        {
            RegisterAlias(ChannelTags.GpsLatitude.Value,                                 "com.qualefen.channel.latitude");
            RegisterAlias(ChannelTags.GpsLongitude.Value,                                "com.qualefen.channel.longitude");
            RegisterAlias(ChannelTags.GpsAltitude.Value,                                 "com.qualefen.channel.altitude");
            RegisterAlias(ChannelTags.GpsHeading.Value,                                  "com.qualefen.channel.heading");
            // Two sources name the fix-quality channel differently, so both names resolve to the
            // same tag.
            RegisterAliases(ChannelTags.GpsFixQuality.Value,                             "com.qualefen.channel.gpsprecision",        "com.qualefen.channel.gpsfix");
            RegisterAlias(ChannelTags.BrakePosition.Value,                               "com.qualefen.channel.brakepos");
            RegisterAliases(ChannelTags.ThrottlePosition.Value,                          "com.qualefen.channel.accelpos",            "com.qualefen.channel.accelerator");
            RegisterAlias(ChannelTags.Gear.Value,                                        "com.qualefen.channel.gear");
            RegisterAlias(ChannelTags.AccelerometerVehicleX.Value,                       "com.qualefen.channel.lateralacceleration");
            RegisterAlias(ChannelTags.AccelerometerVehicleY.Value,                       "com.qualefen.channel.longitudinalacceleration");
            RegisterAlias(ChannelTags.AccelerometerVehicleZ.Value,                       "com.qualefen.channel.verticalacceleration");
            // The alias here is another well-known tag value rather than a literal name, so a
            // GpsSpeed channel resolves to Speed.
            RegisterAlias(ChannelTags.Speed.Value,                                       ChannelTags.GpsSpeed.Value);
            RegisterAlias(ChannelTags.EngineSpeed.Value,                                 "com.qualefen.channel.rpm");
            RegisterAlias(ChannelTags.TirePressureFrontLeft.Value,                       "com.qualefen.channel.lftyrepressure");
            RegisterAlias(ChannelTags.TirePressureFrontRight.Value,                      "com.qualefen.channel.rftyrepressure");
            RegisterAlias(ChannelTags.TirePressureRearLeft.Value,                        "com.qualefen.channel.lrtyrepressure");
            RegisterAlias(ChannelTags.TirePressureRearRight.Value,                       "com.qualefen.channel.rrtyrepressure");
            RegisterAlias(ChannelTags.TireTemperatureFrontLeft.Value,                    "com.qualefen.channel.lftyretemp");
            RegisterAlias(ChannelTags.TireTemperatureFrontRight.Value,                   "com.qualefen.channel.rftyretemp");
            RegisterAlias(ChannelTags.TireTemperatureRearLeft.Value,                     "com.qualefen.channel.lrtyretemp");
            RegisterAlias(ChannelTags.TireTemperatureRearRight.Value,                    "com.qualefen.channel.rrtyretemp");
            RegisterAlias(ChannelTags.OilPressure.Value,                                 "com.qualefen.channel.oilpressure");
            RegisterAlias(ChannelTags.OilTemperature.Value,                              "com.qualefen.channel.oiltemp");
            RegisterAlias(ChannelTags.CoolantTemperature.Value,                          "com.qualefen.channel.coolanttemp");
            RegisterAlias(ChannelTags.TransmissionOilTemperature.Value,                  "com.qualefen.channel.transoiltemp");

            // Distance
            RegisterAlias(ChannelTags.OdometerDistance.Value,                            s_pdrOdometerDistanceTag);
            // Distance collects five aliases, returned by GetAliasesFor in this order. Two of
            // them, OdometerDistance and s_pdrOdometerDistanceTag, were handled just above, so the
            // reverse lookup for s_pdrOdometerDistanceTag moves from OdometerDistance to Distance,
            // and the OdometerDistance tag itself becomes an alias of Distance.
            RegisterAliases(ChannelTags.Distance.Value,                                  ChannelTags.DatumScaledGpsDistance.Value,   ChannelTags.GpsDistance.Value,              ChannelTags.DistanceAsIntegralOfSpeed.Value, ChannelTags.OdometerDistance.Value, s_pdrOdometerDistanceTag);
            // Maps the GPS-derived lap distance onto the general lap distance tag.
            RegisterAlias(ChannelTags.LapDistance.Value,                                 ChannelTags.GpsLapDistance.Value);

            // Electric powertrain
            RegisterAliases(ChannelTags.EnginePower.Value,                               "com.qualefen.channel.enginepower",                           "com.qualefen.channel.propulsiondisplayenginepower");
            // Each powertrain tag takes both its direct channel name and its propulsion-display
            // name, so either source resolves to one tag.
            RegisterAliases(ChannelTags.ElectricMotorPower.Value,                        "com.qualefen.channel.electricmotorpower",                    "com.qualefen.channel.propulsiondisplaybatterypower");
            RegisterAliases(ChannelTags.EngineTorque.Value,                              "com.qualefen.channel.enginetorque",                          "com.qualefen.channel.propulsiondisplayenginetorque");
            RegisterAliases(ChannelTags.ElectricMotorTorque.Value,                       "com.qualefen.channel.electricmotortorque",                   "com.qualefen.channel.propulsiondisplaybatterytorque");
            RegisterAlias(ChannelTags.CustomerUsableStateOfCharge.Value,                 "com.qualefen.channel.customerusablestateofcharge");
            RegisterAlias(ChannelTags.ElectricAxleAvailableIndicationOn.Value,           "com.qualefen.channel.electricaxleavailableindicationon");
            RegisterAlias(ChannelTags.EngineStartStopState.Value,                        "com.qualefen.channel.enginestartstopstate");
            RegisterAlias(ChannelTags.EnginePropulsionDisplayPowerLevel.Value,           "com.qualefen.channel.enginepropulsiondisplaypowerlevelpercent");
            RegisterAlias(ChannelTags.BatteryPropulsionDisplayPowerLevel.Value,          "com.qualefen.channel.batterypropulsiondisplaypowerlevelpercent");
            RegisterAlias(ChannelTags.HighVoltageBatteryAverageTemperature.Value,        "com.qualefen.channel.highvoltagebatteryaveragetemperature");
            RegisterAlias(ChannelTags.HighVoltageBatteryMaximumTemperature.Value,        "com.qualefen.channel.highvoltagebatterymaximumtemperature");
            RegisterAlias(ChannelTags.HighVoltageBatteryMinimumTemperature.Value,        "com.qualefen.channel.highvoltagebatteryminimumtemperature");
            RegisterAlias(ChannelTags.ElectricMotorStatorTemperature.Value,              "com.qualefen.channel.electricmotorstatortemperature");
            RegisterAlias(ChannelTags.ElectricMotorRotorTemperature.Value,               "com.qualefen.channel.electricmotorrotortemperature");

            // Driver aids
            RegisterAlias(ChannelTags.TractionControlSystem.Value,                       "com.qualefen.channel.tractioncontrolactive");
            // Driver-aid tags map from channels named for their active state.
            RegisterAlias(ChannelTags.AntiLockBrakingSystem.Value,                       "com.qualefen.channel.absactive");
            RegisterAlias(ChannelTags.VehicleStabilityEnhancement.Value,                 "com.qualefen.channel.vehiclestabilityenhancement");

            // Miscellaneous
            RegisterAlias(ChannelTags.OutsideAirTemperature.Value,                       "com.qualefen.channel.outsideairtemperature");
        }
    }
}
