using GalriRa.Tags.Schema;

namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class ChannelTags
    {
        public static readonly ChannelTag AccelerometerDeviceX = new ChannelTag("com.qualefen.channel.accelerometer.device.x");
        public static readonly ChannelTag AccelerometerDeviceY = new ChannelTag("com.qualefen.channel.accelerometer.device.y");
        public static readonly ChannelTag AccelerometerDeviceZ = new ChannelTag("com.qualefen.channel.accelerometer.device.z");

        public static readonly ChannelTag AccelerometerVehicleX = new ChannelTag("com.qualefen.channel.accelerometer.vehicle.x", "com.qualefen.channel.lateralacceleration");
        public static readonly ChannelTag AccelerometerVehicleY = new ChannelTag("com.qualefen.channel.accelerometer.vehicle.y", "com.qualefen.channel.longitudinalacceleration");
        public static readonly ChannelTag AccelerometerVehicleZ = new ChannelTag("com.qualefen.channel.accelerometer.vehicle.z", "com.qualefen.channel.verticalacceleration");

        public static readonly ChannelTag CompassHeading = new ChannelTag("com.qualefen.channel.compass.heading");

        public static readonly ChannelTag GyroDevicePitchRate = new ChannelTag("com.qualefen.channel.gyro.device.pitch");
        public static readonly ChannelTag GyroDeviceRollRate = new ChannelTag("com.qualefen.channel.gyro.device.roll");
        public static readonly ChannelTag GyroDeviceYawRate = new ChannelTag("com.qualefen.channel.gyro.device.yaw");

        public static readonly ChannelTag GyroVehiclePitchRate = new ChannelTag("com.qualefen.channel.gyro.vehicle.pitch");
        public static readonly ChannelTag GyroVehicleRollRate = new ChannelTag("com.qualefen.channel.gyro.vehicle.roll");
        public static readonly ChannelTag GyroVehicleYawRate = new ChannelTag("com.qualefen.channel.gyro.vehicle.yaw");

        public static readonly ChannelTag GpsUtcTime = new ChannelTag("com.qualefen.channel.location.utctime");
        public static readonly ChannelTag GpsLatitude = new ChannelTag("com.qualefen.channel.location.latitude", "com.qualefen.channel.latitude");
        public static readonly ChannelTag GpsLatitudeVehicle = new ChannelTag("com.qualefen.channel.location.latitude.vehicle");
        public static readonly ChannelTag GpsLongitude = new ChannelTag("com.qualefen.channel.location.longitude", "com.qualefen.channel.longitude");
        public static readonly ChannelTag GpsLongitudeVehicle = new ChannelTag("com.qualefen.channel.location.longitude.vehicle");
        public static readonly ChannelTag GpsAltitude = new ChannelTag("com.qualefen.channel.location.altitude", "com.qualefen.channel.altitude");
        public static readonly ChannelTag GpsSpeed = new ChannelTag("com.qualefen.channel.location.speed");
        public static readonly ChannelTag GpsHeading = new ChannelTag("com.qualefen.channel.location.heading", "com.qualefen.channel.heading");
        public static readonly ChannelTag GpsAccuracyHorizontal = new ChannelTag("com.qualefen.channel.location.horizontalaccuracy");
        public static readonly ChannelTag GpsAccuracyVertical = new ChannelTag("com.qualefen.channel.location.verticalaccuracy");
        public static readonly ChannelTag GpsFixQuality = new ChannelTag("com.qualefen.channel.location.fixquality", "com.qualefen.channel.gpsprecision", "com.qualefen.channel.gpsfix");
        public static readonly ChannelTag GpsSatellites = new ChannelTag("com.qualefen.channel.location.satellites");

        public static readonly ChannelTag ThrottlePosition = new ChannelTag("com.qualefen.channel.throttle.position", "com.qualefen.channel.accelpos", "com.qualefen.channel.accelerator");
        public static readonly ChannelTag ThrottlePressure = new ChannelTag("com.qualefen.channel.throttle.pressure");

        public static readonly ChannelTag BrakePosition = new ChannelTag("com.qualefen.channel.brake.position", "com.qualefen.channel.brakepos");
        public static readonly ChannelTag BrakePressure = new ChannelTag("com.qualefen.channel.brake.pressure");

        public static readonly ChannelTag SteeringAngle = new ChannelTag("com.qualefen.channel.steeringangle");

        public static readonly ChannelTag Gear = new ChannelTag("com.qualefen.channel.gear");
        public static readonly ChannelTag Speed = new ChannelTag("com.qualefen.channel.speed", "com.qualefen.channel.location.speed");

        public static readonly ChannelTag EngineSpeed = new ChannelTag("com.qualefen.channel.enginespeed", "com.qualefen.channel.rpm");

        public static readonly ChannelTag WheelSpeedFrontLeft = new ChannelTag("com.qualefen.channel.wheel.speed.front.left", "com.qualefen.channel.wheelspeedleftfront");
        public static readonly ChannelTag WheelSpeedFrontRight = new ChannelTag("com.qualefen.channel.wheel.speed.front.right", "com.qualefen.channel.wheelspeedrightfront");
        public static readonly ChannelTag WheelSpeedRearLeft = new ChannelTag("com.qualefen.channel.wheel.speed.rear.left", "com.qualefen.channel.wheelspeedleftrear");
        public static readonly ChannelTag WheelSpeedRearRight = new ChannelTag("com.qualefen.channel.wheel.speed.rear.right", "com.qualefen.channel.wheelspeedrightrear");

        public static readonly ChannelTag WheelSlipFrontLeft = new ChannelTag("com.qualefen.channel.wheel.slip.front.left");
        public static readonly ChannelTag WheelSlipFrontRight = new ChannelTag("com.qualefen.channel.wheel.slip.front.right");
        public static readonly ChannelTag WheelSlipRearLeft = new ChannelTag("com.qualefen.channel.wheel.slip.rear.left");
        public static readonly ChannelTag WheelSlipRearRight = new ChannelTag("com.qualefen.channel.wheel.slip.rear.right");

        public static readonly ChannelTag WheelDistance = new ChannelTag("com.qualefen.channel.wheel.distance");

        public static readonly ChannelTag WheelDistanceFrontLeft = new ChannelTag("com.qualefen.channel.wheel.distance.front.left");
        public static readonly ChannelTag WheelDistanceFrontRight = new ChannelTag("com.qualefen.channel.wheel.distance.front.right");
        public static readonly ChannelTag WheelDistanceRearLeft = new ChannelTag("com.qualefen.channel.wheel.distance.rear.left");
        public static readonly ChannelTag WheelDistanceRearRight = new ChannelTag("com.qualefen.channel.wheel.distance.rear.right");

        public static readonly ChannelTag RollAngle = new ChannelTag("com.qualefen.channel.angle.vehicle.roll");
        public static readonly ChannelTag PitchAngle = new ChannelTag("com.qualefen.channel.angle.vehicle.pitch");
        public static readonly ChannelTag RoadWheelAngle = new ChannelTag("com.qualefen.channel.angle.vehicle.wheel");

        public static readonly ChannelTag Distance = new ChannelTag("com.qualefen.channel.common.distance", "com.qualefen.channel.math.gps.distance.scaled", "com.qualefen.channel.math.gps.distance", "com.qualefen.channel.math.distance.speedintegral", "com.qualefen.channel.odometer.distance");
        public static readonly ChannelTag LapDistance = new ChannelTag("com.qualefen.channel.common.lap.distance", "com.qualefen.channel.math.gps.lap.distance");

        public static readonly ChannelTag OdometerDistance = new ChannelTag("com.qualefen.channel.odometer.distance", "com.qualefen.channel.distance");

        public static readonly ChannelTag SuspensionDisplacementFrontLeft = new ChannelTag("com.qualefen.channel.suspension.displacement.front.left");
        public static readonly ChannelTag SuspensionDisplacementFrontRight = new ChannelTag("com.qualefen.channel.suspension.displacement.front.right");
        public static readonly ChannelTag SuspensionDisplacementRearLeft = new ChannelTag("com.qualefen.channel.suspension.displacement.rear.left");
        public static readonly ChannelTag SuspensionDisplacementRearRight = new ChannelTag("com.qualefen.channel.suspension.displacement.rear.right");

        public static readonly ChannelTag TirePressureFrontLeft = new ChannelTag("com.qualefen.channel.tire.pressure.front.left", "com.qualefen.channel.lftyrepressure");
        public static readonly ChannelTag TirePressureFrontRight = new ChannelTag("com.qualefen.channel.tire.pressure.front.right", "com.qualefen.channel.rftyrepressure");
        public static readonly ChannelTag TirePressureRearLeft = new ChannelTag("com.qualefen.channel.tire.pressure.rear.left", "com.qualefen.channel.lrtyrepressure");
        public static readonly ChannelTag TirePressureRearRight = new ChannelTag("com.qualefen.channel.tire.pressure.rear.right", "com.qualefen.channel.rrtyrepressure");

        public static readonly ChannelTag TireTemperatureFrontLeft = new ChannelTag("com.qualefen.channel.tire.temperature.front.left", "com.qualefen.channel.lftyretemp");
        public static readonly ChannelTag TireTemperatureFrontRight = new ChannelTag("com.qualefen.channel.tire.temperature.front.right", "com.qualefen.channel.rftyretemp");
        public static readonly ChannelTag TireTemperatureRearLeft = new ChannelTag("com.qualefen.channel.tire.temperature.rear.left", "com.qualefen.channel.lrtyretemp");
        public static readonly ChannelTag TireTemperatureRearRight = new ChannelTag("com.qualefen.channel.tire.temperature.rear.right", "com.qualefen.channel.rrtyretemp");

        public static readonly ChannelTag FuelLevel = new ChannelTag("com.qualefen.channel.engine.level.fuel", "com.qualefen.channel.fuellevel");
        public static readonly ChannelTag OilTemperature = new ChannelTag("com.qualefen.channel.engine.temperature.oil", "com.qualefen.channel.oiltemp");
        public static readonly ChannelTag OilPressure = new ChannelTag("com.qualefen.channel.engine.pressure.oil", "com.qualefen.channel.oilpressure");
        public static readonly ChannelTag CoolantTemperature = new ChannelTag("com.qualefen.channel.engine.temperature.coolant", "com.qualefen.channel.coolanttemp");
        public static readonly ChannelTag LowTempRadiatorCoolantTemperature = new ChannelTag("com.qualefen.channel.engine.temperature.lowtempradiatorcoolant");
        public static readonly ChannelTag CoolantPressure = new ChannelTag("com.qualefen.channel.engine.pressure.coolant");
        public static readonly ChannelTag IntakeAirTemperature = new ChannelTag("com.qualefen.channel.engine.temperature.airintake");
        public static readonly ChannelTag IntakeAirPressure = new ChannelTag("com.qualefen.channel.engine.pressure.airintake");
        public static readonly ChannelTag IntakeAirBoostPressure = new ChannelTag("com.qualefen.channel.engine.pressure.airintake.boost");
        public static readonly ChannelTag IntakeAirTemperaturePostIntercooler = new ChannelTag("com.qualefen.channel.engine.temperature.airintakepostintercooler");

        public static readonly ChannelTag TransmissionOilTemperature = new ChannelTag("com.qualefen.channel.transmission.oil.temperature", "com.qualefen.channel.transoiltemp");

        public static readonly ChannelTag BatteryVoltage = new ChannelTag("com.qualefen.channel.battery.lowvoltage.voltage");

        public static readonly ChannelTag LapTime = new ChannelTag("com.qualefen.channel.math.lap.time");
        public static readonly ChannelTag TimeDelta = new ChannelTag("com.qualefen.channel.math.time.delta");
        public static readonly ChannelTag CornerRadius = new ChannelTag("com.qualefen.channel.math.corner.radius");
        public static readonly ChannelTag GpsDistance = new ChannelTag("com.qualefen.channel.math.gps.distance");
        public static readonly ChannelTag GpsLapDistance = new ChannelTag("com.qualefen.channel.math.gps.lap.distance");
        public static readonly ChannelTag GpsDistanceDelta = new ChannelTag("com.qualefen.channel.math.gps.distance.delta");
        public static readonly ChannelTag DistanceDelta = new ChannelTag("com.qualefen.channel.math.distance.delta");
        public static readonly ChannelTag DistanceDerivedSpeed = new ChannelTag("com.qualefen.channel.math.speed");
        public static readonly ChannelTag DistanceAsIntegralOfSpeed = new ChannelTag("com.qualefen.channel.math.distance.speedintegral");
        public static readonly ChannelTag AbsoluteLateralAcceleration = new ChannelTag("com.qualefen.channel.math.absolutelateralacceleration");
        public static readonly ChannelTag GearNumber = new ChannelTag("com.qualefen.channel.math.gear");
        public static readonly ChannelTag PrimaryRegionProgress = new ChannelTag("com.qualefen.channel.math.primaryregion.progress");
        public static readonly ChannelTag MatchedGpsDistance = new ChannelTag("com.qualefen.channel.math.gps.distance.matched");
        public static readonly ChannelTag MatchedGpsLapDistance = new ChannelTag("com.qualefen.channel.math.gps.lap.distance.matched");
        public static readonly ChannelTag DatumScaledGpsDistance = new ChannelTag("com.qualefen.channel.math.gps.distance.scaled");

        public static readonly ChannelTag DrivePerformanceMode = new ChannelTag("com.qualefen.channel.driveperformancemode");
        public static readonly ChannelTag PerformanceTractionManagement = new ChannelTag("com.qualefen.channel.performancetractionmanagement");
        public static readonly ChannelTag RaceOption = new ChannelTag("com.qualefen.channel.raceoption");

        public static readonly ChannelTag EnginePower = new ChannelTag("com.qualefen.channel.propulsion.engine.power", "com.qualefen.channel.enginepower", "com.qualefen.channel.propulsiondisplayenginepower");
        public static readonly ChannelTag ElectricMotorPower = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.power", "com.qualefen.channel.electricmotorpower", "com.qualefen.channel.propulsiondisplaybatterypower");
        public static readonly ChannelTag ElectricMotorPowerFront = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.power.front");
        public static readonly ChannelTag ElectricMotorPowerRear = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.power.rear");
        public static readonly ChannelTag ElectricMotorMaxPowerAvailable = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.power.maxavailable");
        public static readonly ChannelTag ElectricMotorEnergy = new ChannelTag("com.qualefen.channel.math.propulsion.electricmotor.energy");
        public static readonly ChannelTag ElectricMotorEnergyDelta = new ChannelTag("com.qualefen.channel.math.propulsion.electricmotor.energydelta");
        public static readonly ChannelTag EngineTorque = new ChannelTag("com.qualefen.channel.propulsion.engine.torque", "com.qualefen.channel.enginetorque", "com.qualefen.channel.propulsiondisplayenginetorque");
        public static readonly ChannelTag ElectricMotorTorque = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.torque", "com.qualefen.channel.electricmotortorque", "com.qualefen.channel.propulsiondisplaybatterytorque");
        public static readonly ChannelTag ElectricMotorTorqueFront = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.torque.front");
        public static readonly ChannelTag ElectricMotorTorqueRear = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.torque.rear");
        public static readonly ChannelTag ElectricMotorMaxTorqueAvailable = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.torque.maxavailable");
        public static readonly ChannelTag CustomerUsableStateOfCharge = new ChannelTag("com.qualefen.channel.battery.highvoltage.usablecharge", "com.qualefen.channel.customerusablestateofcharge");

        public static readonly ChannelTag ElectricAxleAvailableIndicationOn = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.axleavailable", "com.qualefen.channel.electricaxleavailableindicationon");
        public static readonly ChannelTag EngineStartStopState = new ChannelTag("com.qualefen.channel.propulsion.engine.startstop", "com.qualefen.channel.enginestartstopstate");
        public static readonly ChannelTag EnginePropulsionDisplayPowerLevel = new ChannelTag("com.qualefen.channel.propulsion.engine.powerlevel", "com.qualefen.channel.enginepropulsiondisplaypowerlevelpercent");
        public static readonly ChannelTag EnginePropulsionDisplayPowerLevelPercent = new ChannelTag("com.qualefen.channel.propulsion.engine.powerlevel");
        public static readonly ChannelTag BatteryPropulsionDisplayPowerLevel = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.powerlevel", "com.qualefen.channel.batterypropulsiondisplaypowerlevelpercent");
        public static readonly ChannelTag BatteryPropulsionDisplayPowerLevelPercent = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.powerlevel");

        public static readonly ChannelTag HighVoltageBatteryAverageTemperature = new ChannelTag("com.qualefen.channel.battery.highvoltage.temperature.average", "com.qualefen.channel.highvoltagebatteryaveragetemperature");
        public static readonly ChannelTag HighVoltageBatteryMinimumTemperature = new ChannelTag("com.qualefen.channel.battery.highvoltage.temperature.minimum", "com.qualefen.channel.highvoltagebatteryminimumtemperature");
        public static readonly ChannelTag HighVoltageBatteryMaximumTemperature = new ChannelTag("com.qualefen.channel.battery.highvoltage.temperature.maximum", "com.qualefen.channel.highvoltagebatterymaximumtemperature");
        public static readonly ChannelTag ElectricMotorTemperatureFront = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.temperature.front");
        public static readonly ChannelTag ElectricMotorTemperatureRear = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.temperature.rear");
        public static readonly ChannelTag ElectricMotorStatorTemperature = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.temperature.stator", "com.qualefen.channel.electricmotorstatortemperature");
        public static readonly ChannelTag ElectricMotorRotorTemperature = new ChannelTag("com.qualefen.channel.propulsion.electricmotor.temperature.rotor", "com.qualefen.channel.electricmotorrotortemperature");
        public static readonly ChannelTag OutsideAirTemperature = new ChannelTag("com.qualefen.channel.temperature.outsideair", "com.qualefen.channel.outsideairtemperature");

        public static readonly ChannelTag ElectronicStabilityControl = new ChannelTag("com.qualefen.channel.stability.electronicstabilitycontrol");
        public static readonly ChannelTag TractionControlSystem = new ChannelTag("com.qualefen.channel.stability.tractioncontrolsystem", "com.qualefen.channel.tractioncontrolactive");
        public static readonly ChannelTag AntiLockBrakingSystem = new ChannelTag("com.qualefen.channel.stability.antilockbrakingsystem", "com.qualefen.channel.absactive");
        public static readonly ChannelTag VehicleStabilityEnhancement = new ChannelTag("com.qualefen.channel.stability.vehiclestabilityenhancement", "com.qualefen.channel.vehiclestabilityenhancement");

    }
}
