/*
 * Declares the built-in math channels as methods: each MathChannel attribute names the output
 * channel tag and unit, and each parameter attribute names the input channel it reads. Inputs
 * marked IsNeighbor arrive as an (offset, value) pair from the neighbouring sample, which the
 * delta channels use for time-weighted steps. Several channels chain: GPS position feeds
 * GpsDistanceDelta, then GpsDistance, GpsLapDistance, PrimaryRegionProgress and
 * MatchedGpsLapDistance. Methods that throw NotImplementedException carry only metadata and input
 * dependencies, because their message names another provider as the source of data.
 * GpsDistanceDelta is the only instance method, as it needs the injected GPS point factory and
 * distance calculator.
 */
using GalriRa.AnalysisEngine.Aliasing.Repositories;
using GalriRa.AnalysisEngine.Data;
using GalriRa.AnalysisEngine.MathChannels.Attributes;
using GalriRa.AnalysisEngine.MathChannels.Config;
using GalriRa.AnalysisEngine.MathInputs.Attributes;
using GalriRa.AnalysisEngine.MathInputs.Config;
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Geodetics;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.AnalysisEngine.MathChannels
{
    public class MathChannelStore : BaseMathChannelStore, IMathChannelStore
    {
        private readonly GpsPointWithUnitsFactory m_gpsPointFactory;
        private readonly IDistanceCalculator m_distanceCalculator;

        /// <summary>
        /// Minimum fix-type value both GPS samples need before GpsDistanceDelta computes a
        /// distance.
        /// </summary>
        private const int s_validGpsFix = 1;
        /// <summary>
        /// Positions within the GPS position vector; index 3 is not read here.
        /// </summary>
        private const int s_latitudeIndex = 0;
        private const int s_longitudeIndex = 1;
        private const int s_heightIndex = 2;
        private const int s_fixTypeIndex = 4;

        /// <summary>
        /// Units handed to the point factory, so vector latitude and longitude are read as SI
        /// angles and height as SI length.
        /// </summary>
        private static readonly UnitTag s_lengthSiUnitTag = UnitTags.LengthSI;
        private static readonly UnitTag s_angleSiUnitTag = UnitTags.AngleSI;

        [Obsolete("Instantiate via Autofac")]
        public MathChannelStore(ILogger logger, MathChannelFactory mathChannelFactory, Lazy<IChannelStore> channelStore,
            Lazy<IOutingChannelTagsRepository> outingChannelTagStringsRepository,
            Lazy<IMathChannelFactoryRepository> mathChannelFactoryRepository,
            ChannelMathInputConfigurationFactory mathInputConfigurationFactory,
            MathChannelConfigurationFactory mathChannelConfigurationFactory,
            GpsPointWithUnitsFactory gpsPointFactory, IDistanceCalculator distanceCalculator)
            : base(logger, mathChannelFactory, channelStore, outingChannelTagStringsRepository, mathChannelFactoryRepository,
            mathInputConfigurationFactory, mathChannelConfigurationFactory)
        {
            m_gpsPointFactory = gpsPointFactory.ThrowIfNull(nameof(gpsPointFactory));
            m_distanceCalculator = distanceCalculator.ThrowIfNull(nameof(distanceCalculator));
        }

        /// <summary>
        /// Speed squared over acceleration. Example: speed 20 and acceleration 8 give 400 / 8 = 50.
        /// The sign follows the acceleration; zero acceleration gives infinity, or NaN when speed
        /// is also zero.
        /// </summary>
        [MathChannel(nameof(ChannelTags.CornerRadius), nameof(UnitTags.LengthSI))]
        public static double CornerRadius([Input(nameof(ChannelTags.AccelerometerVehicleX))] double acceleration,
            [Input(nameof(ChannelTags.Speed))] double speed)
        {
            return (speed * speed) / acceleration;
        }

        /// <summary>
        /// Gets the distance between two sequential speed points using speed.
        /// </summary>
        [MathChannel(nameof(ChannelTags.DistanceDelta), nameof(UnitTags.LengthSI))]
        public static double DistanceDelta([Input(nameof(ChannelTags.Speed))] double speed,
            [Input(nameof(ChannelTags.Speed), IsNeighbor = true)] (TimeSpan offset, double value) previousSpeed)
        {
            // Trapezoid step over the neighbour gap. Example: speeds 10 and 12 m/s with an offset
            // of 0.1 s give 11 × 0.1 = 1.1 m.
            double averageSpeed = (speed + previousSpeed.value) / 2; // SI speed (m/s).
            return averageSpeed * previousSpeed.offset.TotalSeconds; // SI distance.
        }

        /// <summary>
        /// Gets the speed derived from distance deltas at sequential time points.
        /// </summary>
        [MathChannel(nameof(ChannelTags.DistanceDerivedSpeed), nameof(UnitTags.VelocitySI))]
        public static double DistanceDerivedSpeed([Input(nameof(ChannelTags.DistanceDelta))] double distanceDelta,
            [Input(nameof(ChannelTags.DistanceDelta), IsNeighbor = true)] (TimeSpan offset, double value) previousDistanceDelta)
        {
            // Divides by the neighbour offset in seconds. Example: 1.1 m over 0.1 s gives 11 m/s;
            // a zero offset gives infinity or NaN.
            return distanceDelta / previousDistanceDelta.offset.TotalSeconds;
        }

        /// <summary>
        /// Returns each distance delta unchanged and keeps no running total itself; the channel is
        /// flagged IsCumulative.
        /// </summary>
        [MathChannel(nameof(ChannelTags.DistanceAsIntegralOfSpeed), nameof(UnitTags.LengthSI), IsCumulative = true)]
        public static double DistanceAsIntegralOfSpeed([Input(nameof(ChannelTags.DistanceDelta))] double distanceDelta)
        {
            return distanceDelta;
        }

        /// <summary>
        /// Gets the cumulative energy of the electric motor.
        /// </summary>
        [MathChannel(nameof(ChannelTags.ElectricMotorEnergy), nameof(UnitTags.KilowattHour), IsCumulative = true)]
        public static double ElectricMotorEnergy([Input(nameof(ChannelTags.ElectricMotorEnergyDelta))] double electricMotorEnergyDelta)
        {
            return electricMotorEnergyDelta;
        }

        [MathChannel(nameof(ChannelTags.ElectricMotorEnergyDelta), nameof(UnitTags.KilowattHour))]
        public static double ElectricMotorEnergyDelta([Input(nameof(ChannelTags.ElectricMotorPower))] double power,
            [Input(nameof(ChannelTags.ElectricMotorPower), IsNeighbor = true)] (TimeSpan offset, double value) previousPower)
        {
            // Example: 50,000 W and 30,000 W over 36 s (0.01 h) average 40,000 W, giving 40 × 0.01
            // = 0.4 kWh.
            double averagePower = (power + previousPower.value) / 2; // W
            return averagePower / 1_000 * previousPower.offset.TotalHours; // kWh = (W / 1000) * h
        }

        /// <summary>
        /// Remaps the raw values 13 and 15 to 0 and 14 to -1, and passes every other value through;
        /// sample-and-hold keeps each value until the next sample instead of blending between
        /// gears.
        /// </summary>
        [MathChannel(nameof(ChannelTags.GearNumber), nameof(UnitTags.None), InterpolationMode = Qualefen.Data.InterpolationMode.SampleAndHold)]
        public static double GearNumber([Input(nameof(ChannelTags.Gear))] double gear)
        {
            return gear switch
            {
                13 or 15 => 0,
                14 => -1,
                _ => gear
            };
        }

        /// <summary>
        /// Returns only the magnitude, so left and right acceleration give the same value.
        /// </summary>
        [MathChannel(nameof(ChannelTags.AbsoluteLateralAcceleration), nameof(UnitTags.AccelerationSI))]
        public static double LateralG([Input(nameof(ChannelTags.AccelerometerVehicleX))] double vehicleAccelerationX)
        {
            return Math.Abs(vehicleAccelerationX);
        }

        /// <summary>
        /// Throws if called; the declaration supplies the unit, the Distance input and the datum
        /// and region dependence.
        /// </summary>
        [MathChannel(nameof(ChannelTags.TimeDelta), nameof(UnitTags.TimeSI), IsDatumDependent = true, IsRegionDependent = true)]
        public static double TimeDelta([Input(nameof(ChannelTags.Distance))] double distance)
        {
            throw new NotImplementedException("This is implemented by an ITimeDeltaChannelBlockDataProvider.");
        }

        /// <summary>
        /// Returns null unless both samples carry a fix value of at least s_validGpsFix. Example: a
        /// neighbour fix value of 0 yields null for that sample.
        /// </summary>
        [MathChannel(nameof(ChannelTags.GpsDistanceDelta), nameof(UnitTags.LengthSI))]
        public double? GpsDistanceDelta([ValidatedNotNull, VectorInput(nameof(VectorChannelTags.GpsPosition), null)] double[] gps,
            [ValidatedNotNull, VectorInput(nameof(VectorChannelTags.GpsPosition), null, IsNeighbor = true)] (TimeSpan offset, double value)[] previousGps)
        {
            double? distance = null;

            if (previousGps[s_fixTypeIndex].value >= s_validGpsFix && gps[s_fixTypeIndex] >= s_validGpsFix)
            {
                // Both points are built from the same vector layout of latitude, longitude and
                // height, tagged with SI units.
                IGpsPoint previousPoint = m_gpsPointFactory(previousGps[s_latitudeIndex].value, s_angleSiUnitTag,
                    previousGps[s_longitudeIndex].value, s_angleSiUnitTag,
                    previousGps[s_heightIndex].value, s_lengthSiUnitTag);

                IGpsPoint point = m_gpsPointFactory(gps[s_latitudeIndex], s_angleSiUnitTag,
                    gps[s_longitudeIndex], s_angleSiUnitTag,
                    gps[s_heightIndex], s_lengthSiUnitTag);

                distance = m_distanceCalculator.CalculateDistance(point, previousPoint);
            }

            return distance;
        }

        /// <summary>
        /// Passes each GPS distance delta through unchanged; the channel is flagged IsCumulative.
        /// </summary>
        [MathChannel(nameof(ChannelTags.GpsDistance), nameof(UnitTags.LengthSI), IsCumulative = true)]
        public static double GpsDistance([Input(nameof(ChannelTags.GpsDistanceDelta))] double distanceDelta)
        {
            return distanceDelta;
        }

        /// <summary>
        /// Throws if called; the declaration fixes the GpsDistance input, sample-and-hold
        /// interpolation and region dependence.
        /// </summary>
        [MathChannel(nameof(ChannelTags.GpsLapDistance), nameof(UnitTags.LengthSI), InterpolationMode = Qualefen.Data.InterpolationMode.SampleAndHold, IsRegionDependent = true)]
        public static double GpsLapDistance([Input(nameof(ChannelTags.GpsDistance))] double gpsDistance)
        {
            throw new NotImplementedException("This is implemented by an IRegionRelativeMathChannelBlockDataProvider.");
        }

        /// <summary>
        /// Throws if called; the declaration makes the channel depend on GpsLapDistance and on
        /// labelled regions.
        /// </summary>
        [MathChannel(nameof(ChannelTags.PrimaryRegionProgress), nameof(UnitTags.ProportionSI), IsRegionDependent = true)]
        public static double PrimaryRegionProgress([Input(nameof(ChannelTags.GpsLapDistance))] double gpsLapDistance)
        {
            throw new NotImplementedException("This is implemented by an IRegionProportionalMathChannelBlockDataProvider.");
        }

        /// <summary>
        /// Throws if called; the declaration ties it to PrimaryRegionProgress and marks it datum
        /// and region dependent.
        /// </summary>
        [MathChannel(nameof(ChannelTags.MatchedGpsLapDistance), nameof(UnitTags.LengthSI), IsDatumDependent = true, IsRegionDependent = true)]
        public static double MatchedGpsLapDistance([Input(nameof(ChannelTags.PrimaryRegionProgress))] double primaryRegionProgress)
        {
            throw new NotImplementedException("This is implemented by an IGpsMatchedChannelBlockDataProvider.");
        }

        /// <summary>
        /// Throws if called; the declaration ties it to GpsDistance and marks it datum and region
        /// dependent.
        /// </summary>
        [MathChannel(nameof(ChannelTags.DatumScaledGpsDistance), nameof(UnitTags.LengthSI), IsDatumDependent = true, IsRegionDependent = true)]
        public static double DatumScaledGpsDistance([Input(nameof(ChannelTags.GpsDistance))] double distance)
        {
            throw new NotImplementedException("This is implemented by an IDatumScaledChannelBlockDataProvider.");
        }
    }
}
