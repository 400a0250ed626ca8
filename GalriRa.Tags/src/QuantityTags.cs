using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags; 

/// <summary>
/// Static class containing static fields for all <see cref="QuantityTag"/>s.
/// </summary>
[GeneratedCode("GalriRa Code Generator", "2.0.1")]
public static class QuantityTags {
    /// <summary>
    /// An untyped scalar numerical quantity
    /// </summary>
    public static readonly QuantityTag None = new QuantityTag("com.qualefen.unit.none");
    /// <summary>
    /// A quantity in Area dimensions
    /// </summary>
    public static readonly QuantityTag Area = new QuantityTag("com.qualefen.unit.area");
    /// <summary>
    /// A quantity in Volumetric Flow Rate dimensions
    /// </summary>
    public static readonly QuantityTag VolumetricFlowRate = new QuantityTag("com.qualefen.unit.volumetricflowrate");
    /// <summary>
    /// A quantity in Length dimensions
    /// </summary>
    public static readonly QuantityTag Length = new QuantityTag("com.qualefen.unit.length");
    /// <summary>
    /// A quantity in Volume dimensions
    /// </summary>
    public static readonly QuantityTag Volume = new QuantityTag("com.qualefen.unit.volume");
    /// <summary>
    /// A quantity in Velocity dimensions
    /// </summary>
    public static readonly QuantityTag Velocity = new QuantityTag("com.qualefen.unit.velocity");
    /// <summary>
    /// A quantity in Temperature dimensions
    /// </summary>
    public static readonly QuantityTag Temperature = new QuantityTag("com.qualefen.unit.temperature");
    /// <summary>
    /// A quantity in RelativeTemperature dimensions
    /// </summary>
    public static readonly QuantityTag RelativeTemperature = new QuantityTag("com.qualefen.unit.relativetemperature");
    /// <summary>
    /// A quantity in Time dimensions
    /// </summary>
    public static readonly QuantityTag Time = new QuantityTag("com.qualefen.unit.time");
    /// <summary>
    /// A quantity in Angle dimensions
    /// </summary>
    public static readonly QuantityTag Angle = new QuantityTag("com.qualefen.unit.angle");
    /// <summary>
    /// A quantity in Angular Velocity dimensions
    /// </summary>
    public static readonly QuantityTag AngularVelocity = new QuantityTag("com.qualefen.unit.angularvelocity");
    /// <summary>
    /// A quantity in Pressure dimensions
    /// </summary>
    public static readonly QuantityTag Pressure = new QuantityTag("com.qualefen.unit.pressure");
    /// <summary>
    /// A quantity in Acceleration dimensions
    /// </summary>
    public static readonly QuantityTag Acceleration = new QuantityTag("com.qualefen.unit.acceleration");
    /// <summary>
    /// A quantity in Voltage dimensions
    /// </summary>
    public static readonly QuantityTag Voltage = new QuantityTag("com.qualefen.unit.voltage");
    /// <summary>
    /// A quantity in Electrical Current dimensions
    /// </summary>
    public static readonly QuantityTag Current = new QuantityTag("com.qualefen.unit.current");
    /// <summary>
    /// A quantity in Mass dimensions
    /// </summary>
    public static readonly QuantityTag Mass = new QuantityTag("com.qualefen.unit.mass");
    /// <summary>
    /// A quantity in Force dimensions
    /// </summary>
    public static readonly QuantityTag Force = new QuantityTag("com.qualefen.unit.force");
    /// <summary>
    /// A quantity in Torque dimensions
    /// </summary>
    public static readonly QuantityTag Torque = new QuantityTag("com.qualefen.unit.torque");
    /// <summary>
    /// A quantity in Proportion dimensions
    /// </summary>
    public static readonly QuantityTag Proportion = new QuantityTag("com.qualefen.unit.proportion");
    /// <summary>
    /// A quantity in Fuel Consumption dimensions
    /// </summary>
    public static readonly QuantityTag FuelConsumption = new QuantityTag("com.qualefen.unit.fuelconsumption");
    /// <summary>
    /// A quantity in Power dimensions
    /// </summary>
    public static readonly QuantityTag Power = new QuantityTag("com.qualefen.unit.power");
    /// <summary>
    /// A quantity in Energy dimensions
    /// </summary>
    public static readonly QuantityTag Energy = new QuantityTag("com.qualefen.unit.energy");
    /// <summary>
    /// A quantity in UnixTime dimensions
    /// </summary>
    public static readonly QuantityTag UnixTime = new QuantityTag("com.qualefen.unit.unixtime");
    /// <summary>
    /// A quantity in Resistance dimensions
    /// </summary>
    public static readonly QuantityTag Resistance = new QuantityTag("com.qualefen.unit.resistance");
    /// <summary>
    /// A quantity in Frequency dimensions
    /// </summary>
    public static readonly QuantityTag Frequency = new QuantityTag("com.qualefen.unit.frequency");
    public static readonly QuantityTag AngularAcceleration = new QuantityTag("com.qualefen.unit.angularacceleration");
}
