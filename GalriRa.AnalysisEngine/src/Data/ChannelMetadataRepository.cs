/*
 * Builds an in-memory lookup from channel tag strings to channel metadata and answers lookups
 * against it. The constructor gets an empty dictionary from the injected dictionary factory. It
 * then runs Populate, which calls eight grouped routines in a fixed order; each routine calls
 * CreateAndAdd once per channel. CreateAndAdd invokes the metadata delegate with the tag, name,
 * quantity, display format, colour and optional bounds, registers one unit for each of the Metric,
 * US and UK schemes, and stores the result under the tag. After construction this class adds
 * nothing more, and TryGet only reads, though derived classes can reach the protected Cache.
 */
using System;
using System.Collections.Generic;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Collections.Generic.Factories;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Data;

/// <summary>
/// Defines a type that manages a collection of metadata instances that relate to channels.
/// </summary>
public class ChannelMetadataRepository : IChannelMetadataRepository
{
    /// <summary>
    ///  Initializes a new instance of the <see cref="ChannelMetadataRepository" /> class.
    /// </summary>
    /// <param name="channelMetadataFactory">The <see cref="IChannelMetadata" /> factory.</param>
    /// <param name="dictionaryFactory">The dictionary factory.</param>
    public ChannelMetadataRepository(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory, IDictionaryFactory dictionaryFactory)
    {
        // Both arguments are checked before any work is done, so a null factory fails here rather
        // than partway through population with a partly filled cache.
        ThrowHelper.ThrowIfNull(channelMetadataFactory, nameof(channelMetadataFactory));
        ThrowHelper.ThrowIfNull(dictionaryFactory, nameof(dictionaryFactory));
        // The cache must exist before Populate runs, because every CreateAndAdd call writes into
        // it; swapping these two lines would make the first insert dereference a null property.
        Cache = dictionaryFactory.Create<string, IChannelMetadata>();
        // Population happens inside the constructor, so a repository is fully loaded before any
        // caller can reach TryGet. The metadata delegate is used only here and is not kept in a
        // field.
        Populate(channelMetadataFactory);
    }

    /// <summary>
    /// Gets the cache.
    /// </summary>
    protected IDictionary<string, IChannelMetadata> Cache { get; }

    /// <summary>
    /// Attempt to get the <see cref="IChannelMetadata" /> belonging to the tag.
    /// </summary>
    /// <param name="tag">The tag.
    /// </param>
    /// <returns>
    ///   A tuple whose first item will be <c>true</c> if successful, with the second item being the <see cref="IChannelMetadata" />.
    ///   If unsuccessful, the first item will be <c>false</c>.
    /// </returns>
    public (bool, IChannelMetadata) TryGet(string tag)
    {
        // The tag is validated before the lookup, so the dictionary is only queried with a tag
        // that has passed this check.
        tag.ThrowIfNullOrWhiteSpace();
        // On a miss, TryGetValue sets metadata to the default for the interface type, which is
        // null. Key matching follows whatever comparer the dictionary factory built into the
        // cache.
        var success = Cache.TryGetValue(tag, out var metadata);
        // A caller must test the first item before using the second. For a tag never registered,
        // the result is (false, null), not an exception.
        return (success, metadata);
    }

    /// <summary>
    /// The groups run in this order, and each insert uses the indexer. If two calls anywhere in the
    /// sequence share a tag value, the later call silently replaces the earlier entry; for example,
    /// a repeat in PopulateMiscChannels would override one from PopulateInertialTags.
    /// </summary>
    private void Populate(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        PopulateInertialTags(channelMetadataFactory);
        PopulateGpsTags(channelMetadataFactory);
        PopulateDriveInputTags(channelMetadataFactory);
        PopulateVehicleDynamicsTags(channelMetadataFactory);
        PopulateVehicleHealthTags(channelMetadataFactory);
        PopulateMathChannels(channelMetadataFactory);
        PopulateHybridPowertrainChannels(channelMetadataFactory);
        PopulateMiscChannels(channelMetadataFactory);
    }

    /// <summary>
    /// All twelve inertial channels use the same unit in all three schemes: G for the
    /// accelerometers and DegreesPerSecond for the gyros. None passes bounds, so min and max both
    /// default to null. The accelerometers show one decimal place with "0.0", while the gyro rates
    /// use "0".
    /// </summary>
    private void PopulateInertialTags(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerDeviceX.Value, "ChannelStore_AccelerometerDeviceX", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerDeviceY.Value, "ChannelStore_AccelerometerDeviceY", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Green);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerDeviceZ.Value, "ChannelStore_AccelerometerDeviceZ", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Red);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerVehicleX.Value, "ChannelStore_AccelerometerVehicleX", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Yellow);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerVehicleY.Value, "ChannelStore_AccelerometerVehicleY", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Orange);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AccelerometerVehicleZ.Value, "ChannelStore_AccelerometerVehicleZ", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Purple);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroDevicePitchRate.Value, "ChannelStore_GyroDevicePitchRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroDeviceRollRate.Value, "ChannelStore_GyroDeviceRollRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroDeviceYawRate.Value, "ChannelStore_GyroDeviceYawRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroVehiclePitchRate.Value, "ChannelStore_GyroVehiclePitchRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroVehicleRollRate.Value, "ChannelStore_GyroVehicleRollRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GyroVehicleYawRate.Value, "ChannelStore_GyroVehicleYawRate", QuantityTags.AngularVelocity, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, UnitTags.DegreesPerSecond, "0", System.Drawing.Color.Blue);
    }

    private void PopulateGpsTags(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // GpsUtcTime gets a lower bound of 0.0 and a null upper bound, so only the minimum is
        // constrained.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsUtcTime.Value, "ChannelStore_GpsUtcTime", QuantityTags.Time, UnitTags.Second, UnitTags.Second, UnitTags.Second, "0", System.Drawing.Color.Blue, 0.0, null);
        // Latitude and longitude bounds are written as multiples of Math.PI: latitude gets -0.5π
        // to 0.5π, and longitude gets -1.0π to 1.0π. These literal values go to the delegate
        // unchanged, even though all three unit schemes are Degree.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsLatitude.Value, "ChannelStore_GpsLatitude", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0.000", System.Drawing.Color.Blue, -0.5 * Math.PI, 0.5 * Math.PI);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsLongitude.Value, "ChannelStore_GpsLongitude", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0.000", System.Drawing.Color.Green, -1.0 * Math.PI, 1.0 * Math.PI);
        // Altitude resolves to Metre under Metric, Feet under US and Metre under UK. GpsSpeed, on
        // the next line, uses Kph, Mph, Mph.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsAltitude.Value, "ChannelStore_GpsAltitude", QuantityTags.Length, UnitTags.Metre, UnitTags.Feet, UnitTags.Metre, "0.0", System.Drawing.Color.Orange);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsSpeed.Value, "ChannelStore_GpsSpeed", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Red);
        // Heading is bounded from 0.0 to 2.0π, a full turn written as a multiple of Math.PI.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsHeading.Value, "ChannelStore_GpsHeading", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0", System.Drawing.Color.Yellow, 0.0, 2.0 * Math.PI);
        // Unlike altitude, both accuracy channels use Feet under UK as well as US.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsAccuracyHorizontal.Value, "ChannelStore_GpsAccuracyHorizontal", QuantityTags.Length, UnitTags.Metre, UnitTags.Feet, UnitTags.Feet, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsAccuracyVertical.Value, "ChannelStore_GpsAccuracyVertical", QuantityTags.Length, UnitTags.Metre, UnitTags.Feet, UnitTags.Feet, "0.0", System.Drawing.Color.Blue);
        // Fix quality and satellite count carry QuantityTags.None and UnitTags.None in every
        // scheme, with no bounds.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsFixQuality.Value, "ChannelStore_GpsFixQuality", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsSatellites.Value, "ChannelStore_GpsSatellites", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
    }

    private void PopulateDriveInputTags(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // Throttle position is a Proportion with bounds 0.0 to 1.0. The unit tag for every scheme
        // is Percent, while the bounds themselves are written on a 0-to-1 scale.
        CreateAndAdd(channelMetadataFactory, ChannelTags.ThrottlePosition.Value, "ChannelStore_ThrottlePosition", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Blue, 0.0, 1.0);
        // Pressure channels here get a lower bound of 0.0 and no upper bound. They use Bar under
        // Metric and Psi under US and UK.
        CreateAndAdd(channelMetadataFactory, ChannelTags.ThrottlePressure.Value, "ChannelStore_ThrottlePressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0", System.Drawing.Color.Orange, 0.0, null);
        // Brake position has the same form as throttle position but an upper bound of 0.8 instead
        // of 1.0.
        CreateAndAdd(channelMetadataFactory, ChannelTags.BrakePosition.Value, "ChannelStore_BrakePosition", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Red, 0.0, 0.8);
        CreateAndAdd(channelMetadataFactory, ChannelTags.BrakePressure.Value, "ChannelStore_BrakePressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0", System.Drawing.Color.Yellow, 0.0, null);
        // Steering angle gets symmetric bounds, the same literal with opposite signs.
        CreateAndAdd(channelMetadataFactory, ChannelTags.SteeringAngle.Value, "ChannelStore_SteeringAngle", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0", System.Drawing.Color.Brown, -5.235987755982989, 5.235987755982989);
        // Gear, drive mode and traction management are unitless, with QuantityTags.None, no bounds
        // and the "0" format.
        CreateAndAdd(channelMetadataFactory, ChannelTags.Gear.Value, "ChannelStore_Gear", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Green);
        CreateAndAdd(channelMetadataFactory, ChannelTags.DrivePerformanceMode.Value, "ChannelStore_DrivePerformanceMode", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Green);
        CreateAndAdd(channelMetadataFactory, ChannelTags.PerformanceTractionManagement.Value, "ChannelStore_PerformanceTractionManagement", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Green);
    }

    private void PopulateVehicleDynamicsTags(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // Speed is the only velocity channel in this group with bounds: 0.0 to 134.112. The four
        // wheel speeds that follow share its Kph/Mph/Mph schemes but leave min and max null.
        CreateAndAdd(channelMetadataFactory, ChannelTags.Speed.Value, "ChannelStore_Speed", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Red, 0.0, 134.112);
        CreateAndAdd(channelMetadataFactory, ChannelTags.EngineSpeed.Value, "ChannelStore_EngineSpeed", QuantityTags.AngularVelocity, UnitTags.Rpm, UnitTags.Rpm, UnitTags.Rpm, "0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSpeedFrontLeft.Value, "ChannelStore_WheelSpeedFrontLeft", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Orange);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSpeedFrontRight.Value, "ChannelStore_WheelSpeedFrontRight", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Green);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSpeedRearLeft.Value, "ChannelStore_WheelSpeedRearLeft", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Yellow);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSpeedRearRight.Value, "ChannelStore_WheelSpeedRearRight", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Purple);
        // The four wheel-slip channels match throttle position in form: Proportion, Percent in
        // every scheme, and bounds 0.0 to 1.0. They differ from each other only by tag, name and
        // colour.
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSlipFrontLeft.Value, "ChannelStore_WheelSlipFrontLeft", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Brown, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSlipFrontRight.Value, "ChannelStore_WheelSlipFrontRight", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Magenta, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSlipRearLeft.Value, "ChannelStore_WheelSlipRearLeft", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Cyan, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.WheelSlipRearRight.Value, "ChannelStore_WheelSlipRearRight", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Lime, 0.0, 1.0);
        // Roll, pitch and road-wheel angle use Degree everywhere and pass no bounds. By contrast,
        // steering angle and the GPS angles are bounded.
        CreateAndAdd(channelMetadataFactory, ChannelTags.RollAngle.Value, "ChannelStore_RollAngle", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.PitchAngle.Value, "ChannelStore_PitchAngle", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.RoadWheelAngle.Value, "ChannelStore_RoadWheelAngle", QuantityTags.Angle, UnitTags.Degree, UnitTags.Degree, UnitTags.Degree, "0", System.Drawing.Color.Blue);
        // The distance channels use Metre under Metric and Mile under both US and UK, with a floor
        // of 0.0. Distance and LapDistance show two decimals with "0.00", while OdometerDistance
        // shows one with "0.0".
        CreateAndAdd(channelMetadataFactory, ChannelTags.Distance.Value, "ChannelStore_Distance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Orange, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.OdometerDistance.Value, "ChannelStore_OdometerDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.0", System.Drawing.Color.Orange, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.LapDistance.Value, "ChannelStore_LapDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.DarkCyan, 0.0, null);
    }

    private void PopulateVehicleHealthTags(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // Each tyre, oil, coolant and intake pressure channel below uses Bar/Psi/Psi with a 0.0
        // floor and no ceiling.
        CreateAndAdd(channelMetadataFactory, ChannelTags.TirePressureFrontLeft.Value, "ChannelStore_TirePressureFrontLeft", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Brown, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TirePressureFrontRight.Value, "ChannelStore_TirePressureFrontRight", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TirePressureRearLeft.Value, "ChannelStore_TirePressureRearLeft", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Orange, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TirePressureRearRight.Value, "ChannelStore_TirePressureRearRight", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Yellow, 0.0, null);
        // Temperatures use Centigrade under Metric and UK and Fahrenheit under US, and none of
        // them passes bounds.
        CreateAndAdd(channelMetadataFactory, ChannelTags.TireTemperatureFrontLeft.Value, "ChannelStore_TireTemperatureFrontLeft", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Red);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TireTemperatureFrontRight.Value, "ChannelStore_TireTemperatureFrontRight", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Magenta);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TireTemperatureRearLeft.Value, "ChannelStore_TireTemperatureRearLeft", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Cyan);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TireTemperatureRearRight.Value, "ChannelStore_TireTemperatureRearRight", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Green);
        // Fuel level is the only Proportion in this group, bounded 0.0 to 1.0.
        CreateAndAdd(channelMetadataFactory, ChannelTags.FuelLevel.Value, "ChannelStore_FuelLevel", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0", System.Drawing.Color.Blue, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.OilTemperature.Value, "ChannelStore_OilTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0", System.Drawing.Color.LawnGreen);
        CreateAndAdd(channelMetadataFactory, ChannelTags.OilPressure.Value, "ChannelStore_OilPressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.SkyBlue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.CoolantTemperature.Value, "ChannelStore_CoolantTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.CoolantPressure.Value, "ChannelStore_CoolantPressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.IntakeAirTemperature.Value, "ChannelStore_IntakeAirTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.IntakeAirPressure.Value, "ChannelStore_IntakeAirPressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.IntakeAirBoostPressure.Value, "ChannelStore_IntakeAirBoostPressure", QuantityTags.Pressure, UnitTags.Bar, UnitTags.Psi, UnitTags.Psi, "0.0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TransmissionOilTemperature.Value, "ChannelStore_TransmissionOilTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.DarkOrange);
    }

    private void PopulateMathChannels(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // The int literal 0 converts implicitly to the double? min parameter, so this has the same
        // effect as the 0.0 used elsewhere.
        CreateAndAdd(channelMetadataFactory, ChannelTags.LapTime.Value, "ChannelStore_LapTime", QuantityTags.Time, UnitTags.Second, UnitTags.Second, UnitTags.Second, "0", System.Drawing.Color.Blue, 0, null);
        // Time delta has no bounds, unlike lap time, so it can hold negative values.
        CreateAndAdd(channelMetadataFactory, ChannelTags.TimeDelta.Value, "ChannelStore_TimeDelta", QuantityTags.Time, UnitTags.Second, UnitTags.Second, UnitTags.Second, "0.00", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.CornerRadius.Value, "ChannelStore_CornerRadius", QuantityTags.Length, UnitTags.Metre, UnitTags.Feet, UnitTags.Feet, "0.0", System.Drawing.Color.Blue);
        // The name string is passed exactly as written and is not built from the tag member name,
        // so its spelling can differ from it, as with "GPS" here.
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsDistance.Value, "ChannelStore_GPSDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Orange, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GpsLapDistance.Value, "ChannelStore_GPSLapDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Red, 0.0, null);
        // DistanceDelta uses the distance unit schemes but, unlike GpsDistance, passes no 0.0
        // floor, so negative values are not excluded.
        CreateAndAdd(channelMetadataFactory, ChannelTags.DistanceDelta.Value, "ChannelStore_DistanceDelta", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.0", System.Drawing.Color.Green);
        CreateAndAdd(channelMetadataFactory, ChannelTags.DistanceDerivedSpeed.Value, "ChannelStore_DistanceDerivedSpeed", QuantityTags.Velocity, UnitTags.Kph, UnitTags.Mph, UnitTags.Mph, "0.0", System.Drawing.Color.Brown);
        CreateAndAdd(channelMetadataFactory, ChannelTags.DistanceAsIntegralOfSpeed.Value, "ChannelStore_DistanceAsIntegralOfSpeed", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.0", System.Drawing.Color.Purple);
        CreateAndAdd(channelMetadataFactory, ChannelTags.GearNumber.Value, "ChannelStore_GearNumber", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Green);
        // The absolute lateral acceleration channel keeps the inertial G units but adds a 0.0
        // floor, which the raw accelerometer channels do not have.
        CreateAndAdd(channelMetadataFactory, ChannelTags.AbsoluteLateralAcceleration.Value, "ChannelStore_AbsoluteLateralG", QuantityTags.Acceleration, UnitTags.G, UnitTags.G, UnitTags.G, "0.0", System.Drawing.Color.Coral, 0.0, null);
        // Progress is a Proportion bounded 0.0 to 1.0 and shown with two decimals, "0.00".
        CreateAndAdd(channelMetadataFactory, ChannelTags.PrimaryRegionProgress.Value, "ChannelStore_PrimaryRegionProgress", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0.00", System.Drawing.Color.Black, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.MatchedGpsDistance.Value, "ChannelStore_MatchedGPSDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Orange, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.MatchedGpsLapDistance.Value, "ChannelStore_MatchedGPSLapDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Red, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.DatumScaledGpsDistance.Value, "ChannelStore_DatumScaledGPSDistance", QuantityTags.Length, UnitTags.Metre, UnitTags.Mile, UnitTags.Mile, "0.00", System.Drawing.Color.Crimson, 0.0, null);
    }

    private void PopulateHybridPowertrainChannels(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // Engine power is floored at 0.0. Its Metric unit is PowerSI, with Horsepower for US and
        // UK.
        CreateAndAdd(channelMetadataFactory, ChannelTags.EnginePower.Value, "ChannelStore_EnginePower", QuantityTags.Power, UnitTags.PowerSI, UnitTags.Horsepower, UnitTags.Horsepower, "0", System.Drawing.Color.Blue, 0.0, null);
        // Passing null, null explicitly is the same as omitting both bounds. Motor power stays
        // unbounded in both directions and uses Watt for US and UK rather than Horsepower.
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricMotorPower.Value, "ChannelStore_ElectricMotorPower", QuantityTags.Power, UnitTags.PowerSI, UnitTags.Watt, UnitTags.Watt, "0", System.Drawing.Color.Blue, null, null);
        // Energy passes no bounds. It maps EnergySI to KilowattHour for the US and UK schemes.
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricMotorEnergy.Value, "ChannelStore_ElectricMotorEnergy", QuantityTags.Energy, UnitTags.EnergySI, UnitTags.KilowattHour, UnitTags.KilowattHour, "0.00", System.Drawing.Color.Blue);
        // Engine torque is floored at 0.0, while motor torque on the next line is unbounded. Both
        // use PoundForceFoot for US and UK.
        CreateAndAdd(channelMetadataFactory, ChannelTags.EngineTorque.Value, "ChannelStore_EngineTorque", QuantityTags.Torque, UnitTags.TorqueSI, UnitTags.PoundForceFoot, UnitTags.PoundForceFoot, "0", System.Drawing.Color.Blue, 0.0, null);
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricMotorTorque.Value, "ChannelStore_ElectricMotorTorque", QuantityTags.Torque, UnitTags.TorqueSI, UnitTags.PoundForceFoot, UnitTags.PoundForceFoot, "0", System.Drawing.Color.Blue, null, null);
        // State of charge is a Proportion bounded 0.0 to 1.0 and shown with two decimals.
        CreateAndAdd(channelMetadataFactory, ChannelTags.CustomerUsableStateOfCharge.Value, "ChannelStore_CustomerUsableStateOfCharge", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0.00", System.Drawing.Color.Blue, 0.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricAxleAvailableIndicationOn.Value, "ChannelStore_ElectricAxleAvailableIndicationOn", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.EngineStartStopState.Value, "ChannelStore_EngineStartStopState", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        // The two display power levels are Proportions bounded -1.0 to 1.0 rather than 0.0 to 1.0,
        // so negative values are inside their range.
        CreateAndAdd(channelMetadataFactory, ChannelTags.EnginePropulsionDisplayPowerLevel.Value, "ChannelStore_EnginePropulsionDisplayPowerLevel", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0.00", System.Drawing.Color.Blue, -1.0, 1.0);
        CreateAndAdd(channelMetadataFactory, ChannelTags.BatteryPropulsionDisplayPowerLevel.Value, "ChannelStore_BatteryPropulsionDisplayPowerLevel", QuantityTags.Proportion, UnitTags.Percent, UnitTags.Percent, UnitTags.Percent, "0.00", System.Drawing.Color.Blue, -1.0, 1.0);
        // Battery and motor temperatures follow the same Centigrade/Fahrenheit/Centigrade pattern
        // as the vehicle health temperatures, with no bounds.
        CreateAndAdd(channelMetadataFactory, ChannelTags.HighVoltageBatteryAverageTemperature.Value, "ChannelStore_HighVoltageBatteryAverageTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.HighVoltageBatteryMaximumTemperature.Value, "ChannelStore_HighVoltageBatteryMaximumTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.HighVoltageBatteryMinimumTemperature.Value, "ChannelStore_HighVoltageBatteryMinimumTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricMotorStatorTemperature.Value, "ChannelStore_ElectricMotorStatorTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectricMotorRotorTemperature.Value, "ChannelStore_ElectricMotorRotorTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
    }

    private void PopulateMiscChannels(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory)
    {
        // Outside air temperature uses the shared temperature pattern; the four channels after it
        // are unitless, with QuantityTags.None and no bounds.
        CreateAndAdd(channelMetadataFactory, ChannelTags.OutsideAirTemperature.Value, "ChannelStore_OutsideAirTemperature", QuantityTags.Temperature, UnitTags.Centigrade, UnitTags.Fahrenheit, UnitTags.Centigrade, "0.0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.ElectronicStabilityControl.Value, "ChannelStore_ElectronicStabilityControl", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.TractionControlSystem.Value, "ChannelStore_TractionControlSystem", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.AntiLockBrakingSystem.Value, "ChannelStore_AntiLockBrakingSystem", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
        CreateAndAdd(channelMetadataFactory, ChannelTags.VehicleStabilityEnhancement.Value, "ChannelStore_VehicleStabilityEnhancement", QuantityTags.None, UnitTags.None, UnitTags.None, UnitTags.None, "0", System.Drawing.Color.Blue);
    }

    /// <summary>
    /// Every channel goes through this method, so it is the one place that decides which unit
    /// schemes exist. Min and max default to null, so callers that omit them get an unbounded
    /// channel.
    /// </summary>
    private void CreateAndAdd(ChannelMetadataFactoryWithMinAndMax channelMetadataFactory, string tag, string name, QuantityTag quantityTag, UnitTag metricUnitTag, UnitTag usUnitTag, UnitTag ukUnitTag, string displayFormatString, System.Drawing.Color color, double? min = null, double? max = null)
    {
        // Only the quantity tag goes to the delegate; the three unit tags are applied to the
        // result afterwards, in the order Metric, US, UK.
        var channelMetadata = channelMetadataFactory(tag, name, quantityTag, displayFormatString, color, min, max);
        channelMetadata.RegisterUnitScheme(UnitSchemeTags.Metric, metricUnitTag);
        channelMetadata.RegisterUnitScheme(UnitSchemeTags.US, usUnitTag);
        channelMetadata.RegisterUnitScheme(UnitSchemeTags.UK, ukUnitTag);
        // The indexer adds a new entry or replaces an existing one under the same tag, so repeated
        // tags do not throw. The last registration wins, and the earlier metadata object is
        // dropped from the cache.
        Cache[tag] = channelMetadata;
    }
}
