/*
 * Combines a tacho overlay and an electric vehicle power gauge overlay into one composite, and
 * works out during Connect whether the outing's vehicle is a hybrid. Connect first lets the base
 * connect the children. It then looks up the outing properties through the provider repository,
 * using the readDatum flag kept from construction. IsHybrid is false until Connect finds those
 * properties, and when they are missing, any earlier value is kept.
 */
using System;
using GalriRa.DataAccess.Documents.Collections;
using GalriRa.Overlays.Performance.Common.Overlays;
using GalriRa.Overlays.Providers;
using GalriRa.Tags;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Overlays.CompositeOverlays.Common
{
    public class HybridPowertrainOverlay : CompositeOverlayBase, IHybridPowertrainOverlay
    {
        public HybridPowertrainOverlay(
            TachoEngineStartStopOverlayFactory tachoOverlayFactory,
            ElectricVehiclePowerGaugeOverlayFactory electricVehiclePowerGaugeOverlayFactory,
            bool readDatum
        ) : base(new IOverlay[]
        {
            tachoOverlayFactory.ThrowIfNull(nameof(tachoOverlayFactory)).Invoke(readDatum),
            electricVehiclePowerGaugeOverlayFactory.ThrowIfNull(nameof(electricVehiclePowerGaugeOverlayFactory))
                .Invoke(readDatum)
        }, new OverlayTag("com.qualefen.overlay.gm.hybridpowertrain"))
        {
            // Stored so that Connect can ask the repository for the matching context later.
            m_readDatum = readDatum;
        }

        public ITachoEngineStartStopOverlay TachoOverlay => (ITachoEngineStartStopOverlay) Overlays[0];

        public IElectricVehiclePowerGaugeOverlay ElectricVehiclePowerGaugeOverlay =>
            (IElectricVehiclePowerGaugeOverlay) Overlays[1];

        public bool IsHybrid { get; private set; }

        public override void Connect(IOverlayDataProviderRepository providerRepository)
        {
            base.Connect(providerRepository);
            // A null anywhere in this chain, including a null repository, makes the pattern fail
            // and leaves IsHybrid unchanged.
            if (!(providerRepository?.GetContext(m_readDatum)?.Outing?.OutingProperties is IOutingProperties
                outingProperties))
            {
                return;
            }

            // An explicit powertrain type takes precedence when present, and it is compared with
            // the hybrid tag's value by plain string equality.
            var type = outingProperties.TryGet<string>("com.qualefen.outingproperty.powertrain.type");
            if (type.exists)
            {
                IsHybrid = type.outingProperty.Value == VehiclePowertrainTypeTags.Hybrid.Value;
            }
            else
            {
                // Fallback when there is no powertrain type: the vehicle counts as hybrid when its
                // engine type contains the constant below as a substring, compared
                // case-sensitively, so extra text around it still matches.
                var engineType = outingProperties.TryGet<string>("com.qualefen.outingproperty.vehicle.enginetype");
                IsHybrid = engineType.exists &&
                           engineType.outingProperty.Value.Contains(s_hybridVehicleEngineType, StringComparison.InvariantCulture);
            }
        }

        private const string s_hybridVehicleEngineType = "LT2 HP1";

        private readonly bool m_readDatum;
    }
}
