/*
 * Builds the vehicle powertrain type outing property, which is either Hybrid or ICE. For outings
 * from the Pdr2_5 source, the decision comes from the engine type property. For all other outings,
 * it is Hybrid when the outing holds data for any of a fixed set of electric channels, matched
 * through the outing's tag aliases. The work is synchronous and is returned as a completed task.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalriRa.AnalysisEngine.Aliasing;
using GalriRa.DataAccess;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags;
using Qualefen.Attributes;
using Qualefen.Data;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Outing.Properties
{
    public class PowertrainTypeOutingPropertyFactory : CalculatedOutingPropertyFactory
    {
        private static readonly string[] s_electricChannelTagStrings =
        {
            ChannelTags.ElectricMotorPower.Value,
            ChannelTags.ElectricMotorTorque.Value,

            // MK1,
            ChannelTags.ElectricAxleAvailableIndicationOn.Value, 
            
            // C8
            // Call it hybrid if battery powered (i.e. the outing isn't recorded into a torch drive)
            ChannelTags.BatteryPropulsionDisplayPowerLevelPercent.Value, 
            ChannelTags.ElectricMotorStatorTemperature.Value,
            ChannelTags.ElectricMotorRotorTemperature.Value
        };

        /// <summary>
        /// Compared with the engine type property ignoring case; only a match of the whole string
        /// marks the outing Hybrid.
        /// </summary>
        private const string s_hybridEvtenixEngineType = "LT2 HP1";
        private readonly IChannelTagAliaser m_channelTagAliaser;

        public PowertrainTypeOutingPropertyFactory(DataAccess.Documents.IOutingPropertyFactory outingPropertyFactory, IChannelTagAliaser channelTagAliaser)
            : base(OutingPropertyTags.VehiclePowertrainType, outingPropertyFactory)
        {
            m_channelTagAliaser = channelTagAliaser.ThrowIfNull(nameof(channelTagAliaser));
        }

        public override Task<IOutingProperty> CreateAsync(IOutingDataProvider outingDataProvider, CancellationToken cancellationToken = default)
        {
            outingDataProvider.ThrowIfNull(nameof(outingDataProvider));

            // Default powertrain type is by default ICE
            var powertrainType = VehiclePowertrainTypeTags.ICE;

            var outing = outingDataProvider.Outing;

            // Pdr2_5 outings are never checked for electric channels; a missing engine type or any
            // other value leaves the type ICE.
            if (outing.SourceTag == OutingSourceTags.Pdr2_5)
            {
                // If its a PDR v2.5 outing then get the powertrain type from the engine type property
                var (hasEngineType, engineTypeProperty) = outing.OutingProperties.TryGet<string>(OutingPropertyTags.VehicleEngineType);

                if (hasEngineType
                    && string.Equals(engineTypeProperty.Value, s_hybridEvtenixEngineType, StringComparison.OrdinalIgnoreCase))
                {
                    powertrainType = VehiclePowertrainTypeTags.Hybrid;
                }
            }
            else
            {
                // For other outings we determine the powertrain type by the presenece of electrical channels
                // if theres no motor torque then this isn't a hybrid
                foreach (var electricChannelTagString in s_electricChannelTagStrings)
                {
                    // Each tag is resolved against this outing, so a channel recorded under an
                    // alias still counts.
                    var electricChannelTag = m_channelTagAliaser.GetTagOrAlias(electricChannelTagString, outing);

                    if (outing.ContainsChannelData(electricChannelTag))
                    {
                        // The first channel found decides and the remaining tags are not checked;
                        // if none is present, the default ICE is kept.
                        powertrainType = VehiclePowertrainTypeTags.Hybrid;
                        break;
                    }
                }
            }

            // The result is a new property under the powertrain type tag, holding the chosen tag's
            // Value as a string with no quantity.
            return Task.FromResult<IOutingProperty>(OutingPropertyFactory.Create(
                OutingPropertyTags.VehiclePowertrainType,
                powertrainType.Value,
                DataType.String,
                new OutingPropertyTypeTag("com.qualefen.outingpropertytype.nullterminatedstring"),
                QuantityTags.None,
                1,
                null));
        }
    }
}
