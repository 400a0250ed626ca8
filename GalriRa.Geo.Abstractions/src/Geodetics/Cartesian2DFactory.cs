/*
 * Declares factory delegate types that turn raw coordinates into Cartesian or GPS point objects;
 * some variants take a unit tag beside each coordinate, others fix the unit by the delegate's
 * name.
 */
using GalriRa.Geo.Geodetics;
using GalriRa.Tags.Schema;

namespace GalriRa.Geo.Geodetics;

public delegate ICartesianPoint2D Cartesian2DFactory(double x, double y);

public delegate ICartesianPoint3D Cartesian3DFactory(double x, double y, double z);

/// <summary>
/// Takes exactly the same parameters as GpsPointWithUnitsFactory below, so switching to it changes
/// only the delegate type.
/// </summary>
[Obsolete("Use GpsPointWithUnitsFactory instead.")]
public delegate IGpsPoint GpsPointFactory(double latitude, UnitTag latitudeUnitTag, double longitude,
    UnitTag longitudeUnitTag, double altitude, UnitTag altitudeUnitTag);

public delegate IGpsPoint GpsPointRadiansFactory(double latitudeInRadians, double longitudeInRadians);

/// <summary>
/// Altitude may be left out, in which case 0 is passed.
/// </summary>
public delegate IGpsPoint GpsPointSiFactory(double latitude, double longitude, double altitude = 0);

public delegate IGpsPoint GpsPointWithUnitsFactory(double latitude, UnitTag latitudeUnitTag, double longitude,
    UnitTag longitudeUnitTag, double altitude, UnitTag altitudeUnitTag);

public delegate IGpsPoint GpsPointWithoutAltitudeFactory(double latitude, UnitTag latitudeUnitTag, double longitude,
    UnitTag longitudeUnitTag);

/// <summary>
/// Has the same signature as GpsPoint2DRadiansFactory; only the delegate type tells the two apart.
/// </summary>
public delegate IGpsPoint2D GpsPoint2DDegreesFactory(double latitude, double longitude);

public delegate IGpsPoint2D GpsPoint2DRadiansFactory(double latitude, double longitude);

public delegate IGpsPoint2D GpsPoint2DWithUnitsFactory(double latitude, UnitTag latitudeUnitTag, double longitude,
    UnitTag longitudeUnitTag);
