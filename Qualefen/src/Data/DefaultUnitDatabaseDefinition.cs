/*
 * Builds the fixed table of unit definitions that the UnitDatabaseDefinition base class receives.
 * The public constructor hands a caller-supplied UnitDefinitionFactory delegate to the static
 * CreateElements method. Its array becomes the argument of the base constructor, so the table
 * exists before any constructor body runs. Each entry calls the delegate with a unit tag, a scale
 * factor and an offset. Entries sit under category headings, and a group's reference unit appears
 * with factor 1.0 and offset 0.0.
 */
using System;
using GalriRa.Tags;

namespace Qualefen.Data
{
    /// <summary>
    /// Declares no fields or members of its own apart from the constructor, so everything it does
    /// beyond supplying the table comes from UnitDatabaseDefinition. Changing the default units
    /// means editing the array in CreateElements; a different factory only changes how each entry
    /// is built from the same tag, factor and offset.
    /// </summary>
    public class DefaultUnitDatabaseDefinition : UnitDatabaseDefinition, IDefaultUnitDatabaseDefinition
    {
        #region Fields
        #endregion

        #region Constructors & Destructors
        /// <inheritdoc />
        public DefaultUnitDatabaseDefinition(UnitDefinitionFactory unitDefinitionFactory)
            : base(CreateElements(unitDefinitionFactory))
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns a new array on every call, so each instance gets its own set of definitions. The
        /// array initializer runs the delegate once per entry in the listed order. Whatever the
        /// delegate returns goes into the array without a check, a null included. Any exception the
        /// delegate throws stops construction of the instance. Because this runs inside the base
        /// constructor call, it must stay static; it cannot touch instance state.
        /// </summary>
        private static IUnitDefinition[] CreateElements(UnitDefinitionFactory unitDefinitionFactory)
        {
            // This check has to happen here and not in the constructor body. The base constructor
            // argument is evaluated first, so without it the first delegate call on a null
            // reference would throw a NullReferenceException instead of naming the parameter.
            if (unitDefinitionFactory == null)
                throw new ArgumentNullException(nameof(unitDefinitionFactory));

            // Many factors derive from others. Per-minute and per-hour rates divide the per-second
            // factor by 60.0 and 3600.0. For example, CubicInchesPerMinute is 0.000016387064 /
            // 60.0 ≈ 2.73e-7. Krpm is 1000 × the Rpm factor, and Rpm is 2π / 60 ≈ 0.1047. The
            // double literals in divisions like 5 / 18.0 for Kph keep them out of integer
            // arithmetic, where 5 / 18 would give 0. Only Centigrade, Fahrenheit and DegreeBtdc
            // have nonzero offsets. Reading an entry as SI = value × factor + offset, 32
            // Fahrenheit gives 32 × 0.5555556 + 255.372222 ≈ 273.15, the same as 0 Centigrade.
            return new[]
            {
                // *** AreaSI ***
                unitDefinitionFactory(UnitTags.SquareMetre,     1.0,         0.0),
                // Source: http://cormullion.github.io/pages/2016-10-30-customizedplots1/#units, conversion re-calculated to SI
                unitDefinitionFactory(UnitTags.SquareMillimetre, 0.000001,  0.0),
                unitDefinitionFactory(UnitTags.SquareCentimetre, 0.0001,    0.0),
                unitDefinitionFactory(UnitTags.SquareKilometre,  1000000.0, 0.0),
                unitDefinitionFactory(UnitTags.SquareInch,   0.00064516,    0.0),
                unitDefinitionFactory(UnitTags.SquareFoot,   0.09290303999999998,    0.0),
                unitDefinitionFactory(UnitTags.SquareYard,   0.8361273599999998,   0.0),
                unitDefinitionFactory(UnitTags.SquareMile,   2589988.1103359996, 0.0),

                // *** VolumetricFlowRateSI ***
                unitDefinitionFactory(UnitTags.AreaSI,                  1.0, 0.0),
                unitDefinitionFactory(UnitTags.CubicMetresPerSecond,    1.0, 0.0),
                // Source: SI definition
                unitDefinitionFactory(UnitTags.CubicMetresPerMinute, 1 / 60.0, 0.0),
                unitDefinitionFactory(UnitTags.CubicMetresPerHour, 1 / 3600.0, 0.0),
                // Source: http://www.ires.pa.gov/Documentation/Unit%20Conversions.pdf
                unitDefinitionFactory(UnitTags.LitresPerSecond,   0.0010000000000000002,    0.0),
                unitDefinitionFactory(UnitTags.LitresPerMinute,   1.666666666666667e-05, 0.0),
                unitDefinitionFactory(UnitTags.LitresPerHour,     2.7777777777777787e-07, 0.0),

                unitDefinitionFactory(UnitTags.CubicInchesPerSecond, 0.000016387064, 0.0),
                unitDefinitionFactory(UnitTags.CubicInchesPerMinute, 0.000016387064 / 60.0, 0.0),
                unitDefinitionFactory(UnitTags.CubicInchesPerHour, 0.000016387064 / 3600.0, 0.0),
                
                unitDefinitionFactory(UnitTags.GallonsPerSecond,  0.00454609, 0.0),
                unitDefinitionFactory(UnitTags.GallonsPerMinute,  0.00454609 / 60.0, 0.0),
                unitDefinitionFactory(UnitTags.GallonsPerHour,    0.00454609 / 3600.0, 0.0),

                unitDefinitionFactory(UnitTags.USGallonsPerSecond, 0.00378541178400, 0.0),
                unitDefinitionFactory(UnitTags.USGallonsPerMinute, 0.00378541178400 / 60.0, 0.0),
                unitDefinitionFactory(UnitTags.USGallonsPerHour, 0.00378541178400 / 3600.0, 0.0),

                // Source: http://www.sugartechnology.com/conversions
                unitDefinitionFactory(UnitTags.CubicFeetPerSecond,     0.02831684659199999, 0.0),
                unitDefinitionFactory(UnitTags.CubicFeetPerMinute,     0.0004719474431999998, 0.0),
                unitDefinitionFactory(UnitTags.CubicFeetPerHour,       7.865790719999997e-06, 0.0),

                unitDefinitionFactory(UnitTags.CubicYardsPerSecond,     0.7645548579839997, 0.0),
                unitDefinitionFactory(UnitTags.CubicYardsPerMinute,     0.012742580966399995, 0.0),
                unitDefinitionFactory(UnitTags.CubicYardsPerHour,       0.00021237634943999993, 0.0),

                // *** LengthSI ***
                unitDefinitionFactory(UnitTags.VolumetricFlowRateSI,    1.0, 0.0),
                unitDefinitionFactory(UnitTags.Metre,                   1.0, 0.0),
                // Source: http://www.ires.pa.gov/Documentation/Unit%20Conversions.pdf
                unitDefinitionFactory(UnitTags.Feet,   0.30479999999999996,          0.0),
                unitDefinitionFactory(UnitTags.Inch,   0.0254,          0.0),
                unitDefinitionFactory(UnitTags.Mile,   1609.3439999999998,        0.0),
                unitDefinitionFactory(UnitTags.Kilometre,        1000,  0.0),
                unitDefinitionFactory(UnitTags.Millimetre,       0.001, 0.0),
                unitDefinitionFactory(UnitTags.NauticalMile,      1852, 0.0),
                unitDefinitionFactory(UnitTags.Fathom,            1.8288, 0.0),
                // Source: http://cormullion.github.io/pages/2016-10-30-customizedplots1/#units, conversion re-calculated to SI
                unitDefinitionFactory(UnitTags.Micrometre,      0.000001,  0),
                unitDefinitionFactory(UnitTags.Centimetre,      0.01,      0),
                unitDefinitionFactory(UnitTags.Yard,            0.9143999999999999,   0),
                
                // *** VolumeSI ***
                unitDefinitionFactory(UnitTags.LengthSI,        1.0, 0.0),
                unitDefinitionFactory(UnitTags.Metre_3,                   1.0, 0.0),

                unitDefinitionFactory(UnitTags.Litre,        0.0010000000000000002,    0.0),
                unitDefinitionFactory(UnitTags.Gallon,       0.004546090, 0.0),
                unitDefinitionFactory(UnitTags.USGallon,     0.0037854117840, 0.0),
                unitDefinitionFactory(UnitTags.USPint,       0.0004731764730, 0.0),

                unitDefinitionFactory(UnitTags.CC,           1.0000000000000002e-06, 0.0),
                unitDefinitionFactory(UnitTags.CubicInch,    0.000016387064,  0.0),
                unitDefinitionFactory(UnitTags.CubicFoot,    0.02831684659199999, 0.0),

                // *** VelocitySI ***
                unitDefinitionFactory(UnitTags.VolumeSI,        1.0, 0.0),
                unitDefinitionFactory(UnitTags.Mps,                        1.0, 0.0),
                unitDefinitionFactory(UnitTags.Mph,            0.44703999999999994,     0.0),
                unitDefinitionFactory(UnitTags.Fps,            0.30479999999999996,      0.0),
                unitDefinitionFactory(UnitTags.Kph,            5 / 18.0,    0.0),
                unitDefinitionFactory(UnitTags.Ips,            0.0254,      0.0),
                unitDefinitionFactory(UnitTags.MMps,           0.001,       0.0),
                unitDefinitionFactory(UnitTags.Fpm,            0.0050799999999999994,     0.0),
                unitDefinitionFactory(UnitTags.Mach,           331.5,       0.0),
                unitDefinitionFactory(UnitTags.Knot,           0.5144444444444445, 0.0),
                
                // *** TemperatureSI ***
                unitDefinitionFactory(UnitTags.VelocitySI,          1.0, 0.0),
                unitDefinitionFactory(UnitTags.Kelvin,              1.0,         0.0),
                unitDefinitionFactory(UnitTags.Centigrade,          1.0,         273.15),
                unitDefinitionFactory(UnitTags.Fahrenheit,          0.5555556,   255.372222),
                
                // *** DeltaTemperatureSI ***
                unitDefinitionFactory(UnitTags.TemperatureSI,        1.0, 0.0),
                unitDefinitionFactory(UnitTags.DeltaKelvin,          1.0, 0.0),
                unitDefinitionFactory(UnitTags.DeltaCentigrade,      1.0, 0.0),
                unitDefinitionFactory(UnitTags.DeltaFahrenheit,      0.5555556, 0.0),

                // *** RelativeTemperatureSI ***
                unitDefinitionFactory(UnitTags.RelativeTemperatureSI,        1.0, 0.0),

                // *** TimeSI ***
                unitDefinitionFactory(UnitTags.Second,          1.0,     0.0),
                unitDefinitionFactory(UnitTags.Minute,          60.0,    0.0),
                unitDefinitionFactory(UnitTags.Hour,            3600.0,  0.0),
                // Source: Google
                unitDefinitionFactory(UnitTags.Microsecond,    0.000001,  0.0),
                unitDefinitionFactory(UnitTags.Millisecond,    0.001,     0.0),
                unitDefinitionFactory(UnitTags.Nanosecond,     0.000000001,     0.0f),

                // *** AngleSI ***
                unitDefinitionFactory(UnitTags.TimeSI,          1.0, 0.0),
                unitDefinitionFactory(UnitTags.Radian,          1.0, 0.0),
                unitDefinitionFactory(UnitTags.Degree,          System.Math.PI / 180.0, 0.0),
                unitDefinitionFactory(UnitTags.DegreeAtdc,      System.Math.PI / 180.0, 0.0),
                unitDefinitionFactory(UnitTags.DegreeBtdc,      System.Math.PI / 180.0, -720.0 / 180.0 * System.Math.PI),
                
                // *** AngularVelocitySI ***
                unitDefinitionFactory(UnitTags.AngleSI,             1.0, 0.0),
                unitDefinitionFactory(UnitTags.RadianPerSecond,     1.0, 0.0),
                unitDefinitionFactory(UnitTags.Rpm,                 0.10471975511965977,  0.0),
                unitDefinitionFactory(UnitTags.Rps,                 360.0 / 180.0 * System.Math.PI,  0.0),
                unitDefinitionFactory(UnitTags.DegreesPerSecond,    System.Math.PI / 180.0, 0.0),
                unitDefinitionFactory(UnitTags.Krpm,                104.71975511965977, 0.0),

                // *** PressureSI ***
                unitDefinitionFactory(UnitTags.AngularVelocitySI,   1.0, 0.0),
                unitDefinitionFactory(UnitTags.Pascal,              1.0, 0.0),
                // source: https://en.wikipedia.org/wiki/Pound_per_square_inch
                unitDefinitionFactory(UnitTags.Psi,                 6894.757293168361, 0.0),
                // source: https://en.wikipedia.org/wiki/Inch_of_mercury
                unitDefinitionFactory(UnitTags.InHg,                3386.389, 0.0),
                unitDefinitionFactory(UnitTags.Bar,                 100000.0, 0.0),
                unitDefinitionFactory(UnitTags.Millibar,            100.0, 0.0),
                unitDefinitionFactory(UnitTags.Kilopascal,          1000.0, 0.0),
                // random source from Google
                unitDefinitionFactory(UnitTags.InH2O,               249.08891680981, 0.0),
                unitDefinitionFactory(UnitTags.MegaPascal,          1000000.0, 0.0),

                // *** AccelerationSI ***
                unitDefinitionFactory(UnitTags.PressureSI,          1.0, 0.0),
                unitDefinitionFactory(UnitTags.Mps_2,               1.0, 0.0),
                unitDefinitionFactory(UnitTags.G,                   9.80665, 0.0),
                unitDefinitionFactory(UnitTags.Fps_2,               0.30479999999999996, 0.0),
                unitDefinitionFactory(UnitTags.MMps_2,              0.001, 0.0),

                // *** VoltageSI ***
                unitDefinitionFactory(UnitTags.AccelerationSI,      1.0, 0.0),
                unitDefinitionFactory(UnitTags.Volt,                1.0, 0.0),
                unitDefinitionFactory(UnitTags.Millivolt,           0.001, 0.0),
                unitDefinitionFactory(UnitTags.Microvolt,           0.000001, 0.0),
                unitDefinitionFactory(UnitTags.Kilovolt,            1000.0, 0.0),

                // *** CurrentSI ***
                unitDefinitionFactory(UnitTags.VoltageSI,           1.0, 0.0),
                unitDefinitionFactory(UnitTags.Amp,                 1.0, 0.0),
                unitDefinitionFactory(UnitTags.Milliamp,            0.001, 0.0),
                unitDefinitionFactory(UnitTags.Microamp,            0.000001, 0.0),

                // *** "MassSI" ***
                unitDefinitionFactory(UnitTags.CurrentSI,               1.0, 0.0),
                // Source: Handwritten notes
                unitDefinitionFactory(UnitTags.Kilogram,         1.0, 0.0),
                unitDefinitionFactory(UnitTags.Milligram,        0.000001, 0.0),
                unitDefinitionFactory(UnitTags.Pound,            0.45359237, 0.0),
                unitDefinitionFactory(UnitTags.Gram,             0.001, 0.0),
                unitDefinitionFactory(UnitTags.Tonne,            1000.0, 0.0),
                unitDefinitionFactory(UnitTags.Ton,              1016.0469088000001, 0.0),
                unitDefinitionFactory(UnitTags.USTon,            907.18474, 0.0),

                // *** ForceSI ***
                unitDefinitionFactory(UnitTags.MassSI,          1.0, 0.0),
                // Source: Handwritten notes
                unitDefinitionFactory(UnitTags.Newton,           1.0, 0.0),
                unitDefinitionFactory(UnitTags.KilogramForce,    9.80665, 0.0),
                unitDefinitionFactory(UnitTags.PoundForce,       4.4482216152605, 0.0),
                unitDefinitionFactory(UnitTags.TonneForce,       9806.65, 0.0),
                unitDefinitionFactory(UnitTags.TonForce,         9964.01641818352, 0.0),
                unitDefinitionFactory(UnitTags.USTonForce,       8896.443230521, 0.0),

                // *** TorqueSI ***
                unitDefinitionFactory(UnitTags.ForceSI,                 1.0, 0.0),
                // Source: https://www.translatorscafe.com/unit-converter/en/physics/11-11/
                unitDefinitionFactory(UnitTags.NewtonMetre,             1.0, 0.0),
                unitDefinitionFactory(UnitTags.KilogramForceMetre,      9.80665, 0.0),
                unitDefinitionFactory(UnitTags.PoundalFoot,             0.04214011009380479, 0.0),
                unitDefinitionFactory(UnitTags.PoundForceFoot,          1.3558179483314001 , 0.0),

                // *** ProportionSI ***
                unitDefinitionFactory(UnitTags.TorqueSI,            1.0, 0.0),
                // Source: https://sciencing.com/percent-in-ppm-values-water-treatment-6379819.html
                unitDefinitionFactory(UnitTags.PartsPerOne,         1.0, 0.0),
                unitDefinitionFactory(UnitTags.Percent,             0.01, 0.0),
                unitDefinitionFactory(UnitTags.PartsPerMillion,     0.000001, 0.0),

                // *** FuelConsumptionSI ***
                unitDefinitionFactory(UnitTags.ProportionSI,              1.0, 0.0),
                unitDefinitionFactory(UnitTags.MetrePerCubicMetre,              1.0, 0.0),
                unitDefinitionFactory(UnitTags.USMpg,             425143.70743027196, 0.0),
                unitDefinitionFactory(UnitTags.KilometrePerLitre, 999999.9999999998, 0.0),
                unitDefinitionFactory(UnitTags.Mpg,               354006.1899346471, 0.0),

                // *** PowerSI ***
                unitDefinitionFactory(UnitTags.FuelConsumptionSI,               1.0, 0.0),
                // Source: https://en.wikipedia.org/wiki/Orders_of_magnitude_(power)
                unitDefinitionFactory(UnitTags.Watt,                            1.0, 0.0),
                unitDefinitionFactory(UnitTags.Kilowatt,                        1000.0, 0.0),
                unitDefinitionFactory(UnitTags.Horsepower,                      745.7, 0.0),
                unitDefinitionFactory(UnitTags.FootPoundalPerSecond,      0.04214011009380479, 0.0),
                unitDefinitionFactory(UnitTags.CaloriePerSecond,                4.1868, 0.0),
                unitDefinitionFactory(UnitTags.KilocaloriePerSecond,            4186.8, 0.0),

                // *** EnergySI ***
                unitDefinitionFactory(UnitTags.PowerSI,                1.0, 0.0),
                unitDefinitionFactory(UnitTags.Joule,                 1.0, 0.0),
                unitDefinitionFactory(UnitTags.KilowattHour,          3600000.0, 0.0),
                unitDefinitionFactory(UnitTags.FootPoundal,              0.04214011009380479, 0.0),
                // Source: https://en.wikipedia.org/wiki/Calorie#Conversion_between_scales
                unitDefinitionFactory(UnitTags.Calorie,               4.1868, 0.0),
                unitDefinitionFactory(UnitTags.Kilocalorie,           4186.8, 0.0),

                // *** UnixTimeSI
                unitDefinitionFactory(UnitTags.EnergySI,                1.0, 0.0),
                unitDefinitionFactory(UnitTags.UnixSeconds,             1.0, 0.0),

                // *** ResistanceSI
                unitDefinitionFactory(UnitTags.UnixTimeSI,              1.0, 0.0),
                unitDefinitionFactory(UnitTags.Ohm,                     1.0, 0.0),
                unitDefinitionFactory(UnitTags.MegaOhm,                 1000000.0, 0.0),
                unitDefinitionFactory(UnitTags.KiloOhm,                 1000.0, 0.0),
                unitDefinitionFactory(UnitTags.Milliohm,                0.001, 0.0),

                // *** FrequencySI
                unitDefinitionFactory(UnitTags.ResistanceSI,            1.0, 0.0),
                unitDefinitionFactory(UnitTags.Hertz,                   1.0, 0.0),
                unitDefinitionFactory(UnitTags.Megahertz,               1000000.0, 0.0),
                unitDefinitionFactory(UnitTags.Kilohertz,               1000.0, 0.0),
                
                // *** AngularAccelerationSI
                unitDefinitionFactory(UnitTags.FrequencySI,             1.0, 0.0),
                unitDefinitionFactory(UnitTags.Radianps_2,              1.0, 0.0),
                // Source: https://sciencing.com/angular-velocity-acceleration-2429.html
                unitDefinitionFactory(UnitTags.Degreeps_2,              System.Math.PI / 180.0, 0.0),

                unitDefinitionFactory(UnitTags.AngularAccelerationSI,  1.0, 0.0),
                unitDefinitionFactory(UnitTags.None,            1.0, 0.0),
            };
        }
        #endregion
    }
}
