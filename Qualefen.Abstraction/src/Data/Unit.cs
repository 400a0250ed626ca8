using System;

namespace Qualefen.Data
{
    /// <summary>
    ///     Enumeration of all possible unit values.
    /// </summary>
    [Obsolete("Use database tags instead.")]
    public enum Unit
    {
        /// <summary>
        ///     The default unit value for all float types, reading defaults from the registry.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        [Unit(-1)]
        [Obsolete("This is a part of the old unit scheme and should not be used")]
        Default,

        /// <summary>
        ///     SI value
        /// </summary>
        [Unit(0)]
        SI,

        /// <summary>
        ///     The default value for userType
        /// </summary>
        [Unit(Quantity.UserType, 0)]
        UserDefined,

        /// <summary>
        ///     Metres
        /// </summary>
        [Unit(Quantity.Length, 0)]
        Metre,

        /// <summary>
        ///     Feet
        /// </summary>
        [Unit(Quantity.Length, 0.30479999999999996, 1)]
        Feet,

        /// <summary>
        ///     Inch
        /// </summary>
        [Unit(Quantity.Length, 0.0254, 2)]
        Inch,

        /// <summary>
        ///     Mile
        /// </summary>
        [Unit(Quantity.Length, 1609.3439999999998, 3)]
        Mile,

        /// <summary>
        ///     Kilometre
        /// </summary>
        [Unit(Quantity.Length, 1000, 4)]
        Kilometre,

        /// <summary>
        ///     Millimetre
        /// </summary>
        [Unit(Quantity.Length, 0.001, 5)]
        Millimetre,

        /// <summary>
        ///     Nautical Mile
        /// </summary>
        [Unit(Quantity.Length, 1852, 6)]
        NauticalMile,

        /// <summary>
        ///     Fathom
        /// </summary>
        [Unit(Quantity.Length, 1.8288, 7)]
        Fathom,

        /// <summary>
        ///     Micrometre
        /// </summary>
        [Unit(Quantity.Length, 0.000001, 8)]
        Micrometre,

        /// <summary>
        ///     Centimetre
        /// </summary>
        [Unit(Quantity.Length, 0.01, 9)]
        Centimetre,

        /// <summary>
        ///     Yard
        /// </summary>
        [Unit(Quantity.Length, 0.9143999999999999, 10)]
        Yard,

        /// <summary>
        ///     SI value
        /// </summary>
        [Unit(Quantity.Volume, 0)]
        Metre_3,

        /// <summary>
        ///     Litres
        /// </summary>
        [Unit(Quantity.Volume, 0.0010000000000000002, 1)]
        Litre,

        /// <summary>
        ///     Gallon
        /// </summary>
        [Unit(Quantity.Volume, 0.00454609, 2)]
        Gallon,

        /// <summary>
        ///     US Gallon
        /// </summary>
        [Unit(Quantity.Volume, 0.003785411784, 3)]
        USGallon,

        /// <summary>
        ///     US Pint
        /// </summary>
        [Unit(Quantity.Volume, 0.000473176473, 4)]
        USPint,

        /// <summary>
        ///     Cubic centimetre
        /// </summary>
        [Unit(Quantity.Volume, 1.0000000000000002e-06, 5)]
        CC,

        /// <summary>
        ///     Cubic inch
        /// </summary>
        [Unit(Quantity.Volume, 0.000016387064, 6)]
        CubicInch,

        /// <summary>
        ///     Cubic foot
        /// </summary>
        [Unit(Quantity.Volume, 0.02831684659199999, 7)]
        CubicFoot,

        /// <summary>
        ///     Metres per second
        /// </summary>
        [Unit(Quantity.Velocity, 0)]
        Mps,

        /// <summary>
        ///     Miles per hour
        /// </summary>
        [Unit(Quantity.Velocity, 0.44703999999999994, 1)]
        Mph,

        /// <summary>
        ///     Feet per second
        /// </summary>
        [Unit(Quantity.Velocity, 0.30479999999999996, 2)]
        Fps,

        /// <summary>
        ///     Kilometres per hour
        /// </summary>
        [Unit(Quantity.Velocity, 0.2777777777777778, 3)]
        Kph,

        /// <summary>
        ///     Inches per second
        /// </summary>
        [Unit(Quantity.Velocity, 0.0254, 4)]
        Ips,

        /// <summary>
        ///     Millimetres per second
        /// </summary>
        [Unit(Quantity.Velocity, 0.001, 5)]
        MMps,

        /// <summary>
        ///     Feet per minute
        /// </summary>
        [Unit(Quantity.Velocity, 0.0050799999999999994, 6)]
        Fpm,

        /// <summary>
        ///     Mach
        /// </summary>
        [Unit(Quantity.Velocity, 331.5, 7)]
        Mach,

        /// <summary>
        ///     Knot
        /// </summary>
        [Unit(Quantity.Velocity, 0.5144444444444445, 8)]
        Knot,

        /// <summary>
        ///     Si value
        /// </summary>
        [Unit(Quantity.Temperature, 0)]
        Kelvin,

        /// <summary>
        ///     Degrees centigrade
        /// </summary>
        [Unit(Quantity.Temperature, 1, 273.15, 1)]
        Centigrade,

        /// <summary>
        ///     Fahrenheit
        /// </summary>
        [Unit(Quantity.Temperature, 0.5555556, 255.372222, 2)]
        Fahrenheit,

        /// <summary>
        ///     Si value
        /// </summary>
        [Unit(Quantity.RelativeTemperature, 0)]
        DeltaKelvin,

        /// <summary>
        ///     Delta degrees centigrade
        /// </summary>
        [Unit(Quantity.RelativeTemperature, 1)]
        DeltaCentigrade,

        /// <summary>
        ///     Delta Fahrenheit
        /// </summary>
        [Unit(Quantity.RelativeTemperature, 0.5555556, 0, 2)]
        DeltaFahrenheit,

        /// <summary>
        ///     Seconds
        /// </summary>
        [Unit(Quantity.Time, 0)]
        Second,

        /// <summary>
        ///     Minutes
        /// </summary>
        [Unit(Quantity.Time, 60, 1)]
        Minute,

        /// <summary>
        ///     Hours
        /// </summary>
        [Unit(Quantity.Time, 3600, 2)]
        Hour,

        /// <summary>
        ///     Microseconds (1/1000/1000 of a second)
        /// </summary>
        [Unit(Quantity.Time, 0.000001, 3)]
        Microsecond,

        /// <summary>
        ///     Milliseconds (1/1000 of a second)
        /// </summary>
        [Unit(Quantity.Time, 0.001, 4)]
        Millisecond,

        /// <summary>
        ///     Nanoseconds (1/1000/1000/1000 -very small - but less than microsecond)
        /// </summary>
        [Unit(Quantity.Time, 0.000000001, 5)]
        Nanosecond,

        /// <summary>
        ///     Radians
        /// </summary>
        [Unit(Quantity.Angle, 0)]
        Radian,

        /// <summary>
        ///     Degrees
        /// </summary>
        [Unit(Quantity.Angle, 0.017453292519943295, 1)]
        Degree,

        /// <summary>
        ///     Crank angles relative to ip (in degrees)
        /// </summary>
        [Unit(Quantity.Angle, 0.017453292519943295, 2)]
        DegreeAtdc,

        /// <summary>
        ///     Crank angles relative to tdc (in degrees)
        /// </summary>
        [Unit(Quantity.Angle, 0.017453292519943295, -12.566370614359172, 3)]
        DegreeBtdc,

        /// <summary>
        ///     Radians per second
        /// </summary>
        [Unit(Quantity.AngularVelocity, 0)]
        RadianPerSecond,

        /// <summary>
        ///     Revolutions per minute
        /// </summary>
        [Unit(Quantity.AngularVelocity, 0.10471975511965977, 1)]
        Rpm,

        /// <summary>
        ///     Revolutions per second
        /// </summary>
        [Unit(Quantity.AngularVelocity, 6.283185307179586, 2)]
        Rps,

        /// <summary>
        /// Degrees per second in SI: the gain is pi/180, so 180 deg/s gives pi rad/s.
        /// </summary>
        [Unit(Quantity.AngularVelocity, 0.017453292519943295, 3)]
        DegreesPerSecond,

        /// <summary>
        /// Thousands of revolutions per minute: 1000 * 2pi / 60, about 104.72 rad/s per krpm.
        /// </summary>
        [Unit(Quantity.AngularVelocity, 104.71975511965977, 4)]
        Krpm,

        /// <summary>
        ///     Si value
        /// </summary>
        [Unit(Quantity.Pressure, 0)]
        Pascal,

        /// <summary>
        ///     Pounds per square inch
        /// </summary>
        [Unit(Quantity.Pressure, 6894.757293168361, 1)]
        Psi,

        /// <summary>
        ///     Inches of mercury
        /// </summary>
        [Unit(Quantity.Pressure, 3386.389, 2)]
        InHg,

        /// <summary>
        ///     Bar
        /// </summary>
        [Unit(Quantity.Pressure, 100000, 3)]
        Bar,

        /// <summary>
        ///     Millibars
        /// </summary>
        [Unit(Quantity.Pressure, 100, 4)]
        Millibar,

        /// <summary>
        ///     Kilopascals
        /// </summary>
        [Unit(Quantity.Pressure, 1000, 5)]
        Kilopascal,

        /// <summary>
        ///     Inches of water
        /// </summary>
        [Unit(Quantity.Pressure, 249.08891680981, 6)]
        InH2O,

        /// <summary>
        ///     Megapascals
        /// </summary>
        [Unit(Quantity.Pressure, 1000000, 7)]
        MegaPascal,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Acceleration, 0)]
        Mps_2,

        /// <summary>
        ///     Gravity
        /// </summary>
        [Unit(Quantity.Acceleration, 9.80665, 1)]
        g,

        /// <summary>
        ///     Feet per second squared
        /// </summary>
        [Unit(Quantity.Acceleration, 0.30479999999999996, 2)]
        Fps_2,

        /// <summary>
        /// Millimetres per second squared: gain 0.001, so 1000 mm/s² gives 1 m/s².
        /// </summary>
        [Unit(Quantity.Acceleration, 0.001, 3)]
        MMps_2,

        /// <summary>
        ///     SI value
        /// </summary>
        [Unit(Quantity.Voltage, 0)]
        Volt,

        /// <summary>
        ///     Millivolts
        /// </summary>
        [Unit(Quantity.Voltage, 0.001, 1)]
        Millivolt,

        /// <summary>
        ///     Microvolts
        /// </summary>
        [Unit(Quantity.Voltage, 0.000001, 2)]
        Microvolt,

        /// <summary>
        ///     Kilovolts
        /// </summary>
        [Unit(Quantity.Voltage, 1000, 3)]
        Kilovolt,

        /// <summary>
        ///     SI value
        /// </summary>
        [Unit(Quantity.Current, 0)]
        Amp,

        /// <summary>
        ///     Milliamps
        /// </summary>
        [Unit(Quantity.Current, 0.001, 1)]
        Milliamp,

        /// <summary>
        ///     Microamps
        /// </summary>
        [Unit(Quantity.Current, 0.000001, 2)]
        Microamp,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Mass, 0)]
        Kilogram,

        /// <summary>
        ///     Milligrams
        /// </summary>
        [Unit(Quantity.Mass, 0.000001, 1)]
        Milligram,

        /// <summary>
        ///     Pounds (libra, hence lb)
        /// </summary>
        [Unit(Quantity.Mass, 0.45359237, 2)]
        Pound,

        /// <summary>
        ///     Grams
        /// </summary>
        [Unit(Quantity.Mass, 0.001, 3)]
        Gram,

        /// <summary>
        ///     Tonnes (Remember this is the metric tonne which is 1000kg)
        /// </summary>
        [Unit(Quantity.Mass, 1000, 4)]
        Tonne,

        /// <summary>
        ///     Ton (Imperial)
        /// </summary>
        [Unit(Quantity.Mass, 1016.0469088000001, 5)]
        Ton,

        /// <summary>
        ///     Ton (American)
        /// </summary>
        [Unit(Quantity.Mass, 907.18474, 6)]
        USTon,

        /// <summary>
        ///     SI value
        /// </summary>
        [Unit(Quantity.Force, 0)]
        Newton,

        /// <summary>
        ///     Kilogram force
        /// </summary>
        [Unit(Quantity.Force, 9.80665, 1)]
        KilogramForce,

        /// <summary>
        ///     Pounds force
        /// </summary>
        [Unit(Quantity.Force, 4.4482216152605, 2)]
        PoundForce,

        /// <summary>
        ///     Tonnes force
        /// </summary>
        [Unit(Quantity.Force, 9806.65, 3)]
        TonneForce,

        /// <summary>
        ///     Tons force
        /// </summary>
        [Unit(Quantity.Force, 9964.01641818352, 4)]
        TonForce,

        /// <summary>
        ///     US Tons force
        /// </summary>
        [Unit(Quantity.Force, 8896.443230521, 5)]
        USTonForce,

        /// <summary>
        ///     Newton (SI) metre
        /// </summary>
        [Unit(Quantity.Torque, 0)]
        NewtonMetre,

        /// <summary>
        ///     Kilogram force metre
        /// </summary>
        [Unit(Quantity.Torque, 9.80665, 1)]
        KilogramForceMetre,

        /// <summary>
        ///     Poundal foot
        /// </summary>
        [Unit(Quantity.Torque, 0.04214011009380479, 2)]
        PoundalFoot,

        /// <summary>
        ///     Pound force foot
        /// </summary>
        [Unit(Quantity.Torque, 1.3558179483314001, 3)]
        PoundForceFoot,

        /// <summary>
        ///     For quantities that have no units - it's just a unity value
        /// </summary>
        [Unit(Quantity.UnitOne, 0)]
        PartsPerOne,

        /// <summary>
        ///     Percentages
        /// </summary>
        [Unit(Quantity.UnitOne, 0.01, 1)]
        Percent,

        /// <summary>
        ///     Parts per million - mainly for emissions values
        /// </summary>
        [Unit(Quantity.UnitOne, 0.000001, 2)]
        PartsPerMillion,

        /// <summary>
        ///     Si unit for fuel consumption - basically captures the term kl/m3
        /// </summary>
        [Unit(Quantity.FuelConsumption, 0)]
        MetrePerCubicMetre,

        /// <summary>
        ///     Miles per gallon (The American gallon)
        /// </summary>
        [Unit(Quantity.FuelConsumption, 425143.70743027196, 1)]
        USMpg,

        /// <summary>
        ///     Standard kilometres per litre - same as metres / m^3
        /// </summary>
        [Unit(Quantity.FuelConsumption, 999999.9999999998, 2)]
        KilometrePerLitre,

        /// <summary>
        ///     Miles per gallon (Imperial gallon)
        /// </summary>
        [Unit(Quantity.FuelConsumption, 354006.1899346471, 3)]
        Mpg,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Power, 0)]
        Watt,

        /// <summary>
        ///     Kilowatts
        /// </summary>
        [Unit(Quantity.Power, 1000, 1)]
        Kilowatt,

        /// <summary>
        ///     Horsepower (mechanical)
        /// </summary>
        [Unit(Quantity.Power, 745.7, 2)]
        Horsepower,

        /// <summary>
        ///     Foot-poundals per second
        /// </summary>
        [Unit(Quantity.Power, 0.04214011009380479, 3)]
        FootPoundalPerSecond,

        /// <summary>
        ///     Calories per second
        /// </summary>
        [Unit(Quantity.Power, 4.1868, 4)]
        CaloriePerSecond,

        /// <summary>
        ///     Kilocalories per second
        /// </summary>
        [Unit(Quantity.Power, 4186.8, 5)]
        KilocaloriePerSecond,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Energy, 0)]
        Joule,

        /// <summary>
        ///     I.e thousand watts over 1 hour, in other words the energy delivered by a kilowatt in one hour
        /// </summary>
        [Unit(Quantity.Energy, 3.6e6, 1)]
        KilowattHour,

        /// <summary>
        ///     Foot-poundals
        /// </summary>
        [Unit(Quantity.Energy, 0.04214011009380479, 2)]
        FootPoundal,

        /// <summary>
        ///     Calories
        /// </summary>
        [Unit(Quantity.Energy, 4.1868, 3)]
        Calorie,

        /// <summary>
        ///     Kilocalories
        /// </summary>
        [Unit(Quantity.Energy, 4186.8, 4)]
        Kilocalorie,

        /// <summary>
        ///     SI Unit (used for timestamps) the null value is undefined and is strictly a unix time format value because it may
        ///     not be representable in any other way
        /// </summary>
        [Unit(Quantity.UnixTime, 0)]
        UnixSeconds,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Resistance, 0)]
        Ohm,

        /// <summary>
        ///     Megaohms
        /// </summary>
        [Unit(Quantity.Resistance, 1000000, 1)]
        MegaOhm,

        /// <summary>
        ///     Kiloohms
        /// </summary>
        [Unit(Quantity.Resistance, 1000, 2)]
        KiloOhm,

        /// <summary>
        ///     Milliohms
        /// </summary>
        [Unit(Quantity.Resistance, 0.001, 3)]
        Milliohm,

        /// <summary>
        ///     Si Value
        /// </summary>
        [Unit(Quantity.Frequency, 0)]
        Hertz,

        /// <summary>
        ///     Megahertz
        /// </summary>
        [Unit(Quantity.Frequency, 1000000, 1)]
        Megahertz,

        /// <summary>
        ///     Kilohertz
        /// </summary>
        [Unit(Quantity.Frequency, 1000, 2)]
        Kilohertz,

        /// <summary>
        ///     Si value
        /// </summary>
        [Unit(Quantity.AngularAcceleration, 0)]
        Radianps_2,

        /// <summary>
        /// Degrees per second squared: the gain is pi/180, so 90 deg/s² gives about 1.5708 rad/s².
        /// </summary>
        [Unit(Quantity.AngularAcceleration, 0.017453292519943295, 1)]
        Degreeps_2,

        /// <summary>
        ///     No unit: the counterpart of the none unit tag. It has no storage value of its own.
        /// </summary>
        [Unit(-1)]
        None
    }
}
