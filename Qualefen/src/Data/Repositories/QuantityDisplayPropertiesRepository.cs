/*
 * Maps each quantity tag to a function that produces its description text, so each lookup resolves
 * the string anew instead of caching it at startup. The constructor gets the dictionary from the
 * injected factory and fills it with built-in entries through Populate. RegisterDescriptionFactory
 * can later add a tag or replace a built-in entry. GetDescription looks a tag up and invokes its
 * function on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;

namespace Qualefen.Data.Repositories
{
    public class QuantityDisplayPropertiesRepository : IQuantityDisplayPropertiesRepository
    {
        /// <summary>
        /// Values are functions rather than strings so that each GetDescription call evaluates the
        /// text again; RegisterDescriptionFactory can swap an entry at any time.
        /// </summary>
        private readonly IDictionary<QuantityTag, Func<string>> m_quantityDescriptions;

        public QuantityDisplayPropertiesRepository(IDictionaryFactory dictionaryFactory)
        {
            dictionaryFactory.ThrowIfNull(nameof(dictionaryFactory));

            // The dictionary must exist before Populate runs, since Populate writes into it
            // through the indexer.
            m_quantityDescriptions = dictionaryFactory.Create<QuantityTag, Func<string>>();

            Populate();
        }

        public string GetDescription(QuantityTag quantityTag)
        {
            // A tag that neither Populate nor a registration filled is reported as an
            // ArgumentException naming the tag, not as a KeyNotFoundException.
            if (!m_quantityDescriptions.TryGetValue(quantityTag, out var factory))
            {
                throw new ArgumentException($"{quantityTag} does not have a matching description.");
            }

            // The function runs on each call, so two calls can return different text if the UI
            // culture changed between them or the entry was replaced.
            return factory();
        }

        public void RegisterDescriptionFactory(QuantityTag tag, Func<string> factory)
        {
            factory.ThrowIfNull(nameof(factory));

            // The indexer assignment adds a new tag or overwrites an existing one, including a
            // default set by Populate; the last registration for a tag wins.
            m_quantityDescriptions[tag] = factory;
        }

        private void Populate()
        {
            // nameof turns each resource property into its name as a string, for example
            // "Quantity_AccelerationDescription", which becomes the lookup key; a renamed or
            // removed property fails the build rather than the lookup.
            Func<string> CreateFactory(string key)
            {
                // CultureInfo.CurrentUICulture is read inside the lambda, so each call uses the
                // UI culture active at that moment rather than the one active at construction.
                return () => Resources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
            }

            // Entries go in through the indexer, so if two tags here compare equal, the later
            // assignment replaces the earlier one.
            m_quantityDescriptions[QuantityTags.Acceleration] = CreateFactory(nameof(Resources.Quantity_AccelerationDescription));
            m_quantityDescriptions[QuantityTags.Angle] = CreateFactory(nameof(Resources.Quantity_AngleDescription));
            m_quantityDescriptions[QuantityTags.AngularAcceleration] = CreateFactory(nameof(Resources.Quantity_AngularAccelerationDescription));
            m_quantityDescriptions[QuantityTags.AngularVelocity] = CreateFactory(nameof(Resources.Quantity_AngularVelocityDescription));
            m_quantityDescriptions[QuantityTags.Area] = CreateFactory(nameof(Resources.Quantity_AreaDescription));
            m_quantityDescriptions[QuantityTags.Current] = CreateFactory(nameof(Resources.Quantity_CurrentDescription));
            m_quantityDescriptions[QuantityTags.Energy] = CreateFactory(nameof(Resources.Quantity_EnergyDescription));
            m_quantityDescriptions[QuantityTags.Force] = CreateFactory(nameof(Resources.Quantity_ForceDescription));
            m_quantityDescriptions[QuantityTags.Frequency] = CreateFactory(nameof(Resources.Quantity_FrequencyDescription));
            m_quantityDescriptions[QuantityTags.FuelConsumption] = CreateFactory(nameof(Resources.Quantity_FuelConsumptionDescription));
            m_quantityDescriptions[QuantityTags.Length] = CreateFactory(nameof(Resources.Quantity_LengthDescription));
            m_quantityDescriptions[QuantityTags.Mass] = CreateFactory(nameof(Resources.Quantity_MassDescription));
            m_quantityDescriptions[QuantityTags.Power] = CreateFactory(nameof(Resources.Quantity_PowerDescription));
            m_quantityDescriptions[QuantityTags.Pressure] = CreateFactory(nameof(Resources.Quantity_PressureDescription));
            m_quantityDescriptions[QuantityTags.RelativeTemperature] = CreateFactory(nameof(Resources.Quantity_RelativeTemperatureDescription));
            m_quantityDescriptions[QuantityTags.Resistance] = CreateFactory(nameof(Resources.Quantity_ResistanceDescription));
            m_quantityDescriptions[QuantityTags.Temperature] = CreateFactory(nameof(Resources.Quantity_TemperatureDescription));
            m_quantityDescriptions[QuantityTags.Time] = CreateFactory(nameof(Resources.Quantity_TimeDescription));
            m_quantityDescriptions[QuantityTags.Torque] = CreateFactory(nameof(Resources.Quantity_TorqueDescription));
            m_quantityDescriptions[QuantityTags.Proportion] = CreateFactory(nameof(Resources.Quantity_ProportionDescription));
            m_quantityDescriptions[QuantityTags.UnixTime] = CreateFactory(nameof(Resources.Quantity_UnixTimeDescription));
            // None also gets a description, so GetDescription returns text for it instead of
            // throwing.
            m_quantityDescriptions[QuantityTags.None] = CreateFactory(nameof(Resources.Quantity_NoneDescription));
            m_quantityDescriptions[QuantityTags.Velocity] = CreateFactory(nameof(Resources.Quantity_VelocityDescription));
            m_quantityDescriptions[QuantityTags.Voltage] = CreateFactory(nameof(Resources.Quantity_VoltageDescription));
            m_quantityDescriptions[QuantityTags.Volume] = CreateFactory(nameof(Resources.Quantity_VolumeDescription));
            m_quantityDescriptions[QuantityTags.VolumetricFlowRate] = CreateFactory(nameof(Resources.Quantity_VolumetricFlowRateDescription));
        }
    }
}
