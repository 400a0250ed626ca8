using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags
{
    /// <summary>
    /// Defines a set of vehicle property tags knows to the Qualefen GalriRa parser.
    /// </summary>
    [GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class VehiclePropertyTags
    {
        /// <summary>A string representing the electric vehicle battery type.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag BatteryType = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.battery.type");

        /// <summary>A string representing the engine's red line in Revolutions Per Minute.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag EngineRevLimit = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.engine.revlimit");

        /// <summary>A string representing the engine type for the vehicle.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag EngineType = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.engine.type");

        /// <summary>A string representing the vehicle make as recorded at the factory.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag Make = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.make");

        /// <summary>A string representing the vehicle model as recorded at the factory.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag Model = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.model");

        /// <summary>A string representing the year of manufacture for the vehicle.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag ModelYear = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.modelyear");

        /// <summary>A user or vehicle-supplied string that could be used to distinguish this vehicle (may be the operator's name).</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag Name = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.name");

        /// <summary>An integer representing the number of physical doors on the vehicle.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag NumberOfDoors = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.numberofdoors");

        /// <summary>A string representing the powertrain type as defined by the OEM.</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag PowertrainType = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.powertrain.type");

        /// <summary>A string representing the VIN of the vehicle, as decoded at the factory (or as input by the user).</summary>
        public static readonly GalriRa.Tags.Schema.VehiclePropertyTag Vin = new GalriRa.Tags.Schema.VehiclePropertyTag("com.qualefen.vehicleproperty.vin");
    }
}
