namespace GalriRa.Tags
{
    [System.CodeDom.Compiler.GeneratedCode("GalriRa Code Generator", "2.0.1")]
    public static class OutingPropertyTags
    {
        public const string CountryCode = "com.qualefen.outingproperty.countrycode";
        public const string Language = "com.qualefen.outingproperty.language";
        public const string GpsCenterPointLatitude = "com.qualefen.outingproperty.location.center.latitude";
        public const string GpsCenterPointLongitude = "com.qualefen.outingproperty.location.center.longitude";
        public const string GpsMinimumPointLatitude = "com.qualefen.outingproperty.location.minimum.latitude";
        public const string GpsMinimumPointLongitude = "com.qualefen.outingproperty.location.minimum.longitude";
        public const string GpsMaximumPointLatitude = "com.qualefen.outingproperty.location.maximum.latitude";
        public const string GpsMaximumPointLongitude = "com.qualefen.outingproperty.location.maximum.longitude";
        public const string GpsStartingPointLatitude = "com.qualefen.outingproperty.location.starting.latitude";
        public const string GpsStartingPointLongitude = "com.qualefen.outingproperty.location.starting.longitude";
        public const string StopReason = "com.qualefen.outingproperty.stopreason";
        public const string SourceTag = "com.qualefen.outingproperty.source.tag";
        public const string AppTag = "com.qualefen.outingproperty.source.app.tag";
        public const string AppVersion = "com.qualefen.outingproperty.source.app.version";
        public const string MmpVersion = "com.qualefen.outingproperty.source.mmp.version";
        public const string VipVersion = "com.qualefen.outingproperty.source.vip.version";
        public const string Duration = "com.qualefen.outingproperty.stat.duration";
        public const string FastestLapTime = "com.qualefen.outingproperty.stat.fastestlaptime";
        public const string OutingId = "com.qualefen.outingproperty.outing.id";
        public const string OutingTypeTag = "com.qualefen.outingproperty.outing.type.tag";
        public const string OutingTriggerTag = "com.qualefen.outingproperty.outing.trigger.tag";
        public const string V5TotalDistance = "com.qualefen.outingproperty.stat.totaldistance";
        public const string TotalDistance = "com.qualefen.outingproperty.totaldistance";
        public const string MeanAirTemperature = "com.qualefen.outingproperty.stat.meanairtemperature";
        public const string MaximumSpeed = "com.qualefen.outingproperty.stat.maximumspeed";
        public const string MaximumAbsoluteLateralAcceleration = "com.qualefen.outingproperty.stat.maximumabsolutelateralacceleration";
        public const string TelemetryId = "com.qualefen.outingproperty.telemetry.id";
        public const string SchemaVersion = "com.qualefen.outingproperty.telemetry.schemaversion";
        public const string TelemetryVersion = "com.qualefen.outingproperty.telemetry.version";
        public const string LocalDate = "com.qualefen.outingproperty.localdate";
        public const string LocalTime = "com.qualefen.outingproperty.localtime";
        public const string TimeZone = "com.qualefen.outingproperty.timezone";
        public const string UtcDate = "com.qualefen.outingproperty.utcdate";
        public const string UtcTimestamp = "com.qualefen.outingproperty.time.utcticks";
        public const string UtcTime = "com.qualefen.outingproperty.utctime";
        public const string Timestamp = "com.qualefen.outingproperty.timestamp";
        public const string TrackId = "com.qualefen.outingproperty.track.id";
        public const string TrackName = "com.qualefen.outingproperty.track.name";
        public const string UnitScheme = "com.qualefen.outingproperty.unitfourcc";
        public const string UserId = "com.qualefen.outingproperty.user.id";
        public const string VehicleEngineType = "com.qualefen.outingproperty.vehicle.enginetype";
        public const string VehicleEngineRevLimit = "com.qualefen.outingproperty.vehicle.engine.revlimit";
        public const string VehiclePowertrainType = "com.qualefen.outingproperty.powertrain.type";
        public const string V5VehicleName = "com.qualefen.outingproperty.vehicle.name";
        public const string VehicleName = "com.qualefen.outingproperty.carname";
        public const string VehicleMake = "com.qualefen.outingproperty.vehicle.make";
        public const string VehicleModel = "com.qualefen.outingproperty.vehicle.model";
        public const string VehicleModelYear = "com.qualefen.outingproperty.vehicle.modelyear";
        public const string VehicleNumberOfDoors = "com.qualefen.outingproperty.vehicle.numberofdoors";
        public const string VehicleVin = "com.qualefen.outingproperty.vehicle.vin";
        public const string TyreFrontLeftPressureMaximum = "com.qualefen.outingproperty.stat.tyre.front.left.pressure.maximum";
        public const string TyreFrontLeftPressureStarting = "com.qualefen.outingproperty.stat.tyre.front.left.pressure.starting";
        public const string TyreFrontRightPressureMaximum = "com.qualefen.outingproperty.stat.tyre.front.right.pressure.maximum";
        public const string TyreFrontRightPressureStarting = "com.qualefen.outingproperty.stat.tyre.front.right.pressure.starting";
        public const string TyreRearLeftPressureMaximum = "com.qualefen.outingproperty.stat.tyre.rear.left.pressure.maximum";
        public const string TyreRearLeftPressureStarting = "com.qualefen.outingproperty.stat.tyre.rear.left.pressure.starting";
        public const string TyreRearRightPressureMaximum = "com.qualefen.outingproperty.stat.tyre.rear.right.pressure.maximum";
        public const string TyreRearRightPressureStarting = "com.qualefen.outingproperty.stat.tyre.rear.right.pressure.starting";
        public const string OverlayCustomTimerSpeedStartsAt = "com.qualefen.outingproperty.overlay.custom.timer.speed.startsat";
        public const string OverlayCustomTimerSpeedEndsAt = "com.qualefen.outingproperty.overlay.custom.timer.speed.endsat";
        public const string BatteryType = "com.qualefen.outingproperty.battery.type";
    }
}
