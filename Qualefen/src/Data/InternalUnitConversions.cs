/*
 * Holds multiplication factors that turn a value in the named unit into the base unit of its
 * quantity; for lengths that is the metre, since Kilometre is 1000 and Millimetre is 0.001.
 * Multiply by a factor to convert into the base and divide to convert back. Compound units are
 * built from the prefixes at the top and from other nested classes, so changing one factor, such
 * as Length.Mile, also moves every factor derived from it, such as Area.SquareMile,
 * Velocity.MilesPerHour and FuelConsumption.MilesPerUSGallon. All members are const, so their
 * values are folded in at compile time wherever they are used.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Qualefen.Data
{
	internal static class InternalUnitConversions
	{
		/// <summary>
		/// The nested classes multiply these prefixes together for squared and cubed units, e.g.
		/// Milli * Milli = 1E-6 for a square millimetre.
		/// </summary>
		public const double Nano = 1E-9;
		public const double Micro = 1E-6;
		public const double Milli = 1E-3;
		public const double Centi = 1E-2;
		public const double Deci = 1E-1;
		public const double Kilo = 1E+3;
		public const double Mega = 1E+6;

		public static class Acceleration
		{
			// acceleration due to gravity, in m/s².
			public const double StandardGravities = 9.80665;

			// feet/s²
			public const double FeetPerSecondSquared = Length.Foot;

			/// <summary>
			/// Per-second-squared factors equal the length factor alone, because the time base is
			/// the second, whose factor is 1.
			/// </summary>
			public const double MillimetresPerSecondSquared = Milli;
		}

		public static class Angle
		{
			/// <summary>
			/// Angles are in radians: one degree is π/180 ≈ 0.0174533 and one revolution is 2π ≈
			/// 6.2832.
			/// </summary>
			public const double Degree = System.Math.PI / 180;
			public const double Revolution = System.Math.PI * 2;
		}

		public static class AngularAcceleration
		{
			public const double DegreesPerSecondSquared = Angle.Degree;
		}

		public static class AngularVelocity
		{
			public const double DegreesPerSecond = Angle.Degree;
			public const double RevolutionsPerSecond = Angle.Revolution;
			/// <summary>
			/// Dividing by Time.Minute (60) turns per-second into per-minute: 2π / 60 ≈ 0.10472 per
			/// rpm, and KiloRevolutionsPerMinute is 1000 times that, ≈ 104.72.
			/// </summary>
			public const double RevolutionsPerMinute = RevolutionsPerSecond / Time.Minute;
			public const double KiloRevolutionsPerMinute = 1e3 * RevolutionsPerMinute;
		}

		public static class Area
		{
			/// <summary>
			/// Square units square the linear factor: 1E-3 squared gives 1E-6, and 1E+3 squared
			/// gives 1E+6.
			/// </summary>
			public const double SquareMillimetre = Milli * Milli;
			public const double SquareCentimetre = Centi * Centi;
			public const double SquareKilometre = Kilo * Kilo;

			public const double SquareInch = Length.Inch * Length.Inch;
			public const double SquareFoot = Length.Foot * Length.Foot;
			public const double SquareYard = Length.Yard * Length.Yard;
			/// <summary>
			/// 1609.344 squared ≈ 2,589,988.11.
			/// </summary>
			public const double SquareMile = Length.Mile * Length.Mile;
		}

		public static class Current
		{
			public const double Microamp = Micro;
			public const double Milliamp = Milli;
		}

		public static class Energy
		{
			public const double Calorie = 4.1868;
			/// <summary>
			/// 1000 × 4.1868 = 4186.8.
			/// </summary>
			public const double Kilocalorie = 1E+03 * Calorie;

			public const double KilowattHour = 3600000;

			// foot-poundal = 0.00138255 BTU (International Table) = 0.04214011 joules
			public const double FootPoundal = 0.04214011009380479;
		}

		public static class Force
		{
			public const double PoundForce = 4.4482216152605;
			public const double Poundal = 0.138254954376;
			public const double KilogramForce = 9.80665;

			/// <summary>
			/// 1000 × 9.80665 = 9806.65.
			/// </summary>
			public const double TonneForce = 1000 * KilogramForce;
			public const double TonForce = 9964.01641818352;
			public const double USTonForce = 8896.443230521;
		}

		public static class Frequency
		{
			public const double Kilohertz = Kilo;
			public const double Megahertz = Mega;
		}

		public static class FuelConsumption
		{
			/// <summary>
			/// Distance factor over volume factor: 1609.344 / 0.003785411784 ≈ 425,143.7, and
			/// KilometresPerLitre is 1000 / 0.001 = 1,000,000.
			/// </summary>
			public const double MilesPerUSGallon = Length.Mile / Volume.USGallon;
			public const double MilesPerGallon = Length.Mile / Volume.Gallon;
			public const double KilometresPerLitre = Kilo / Volume.Litre;
		}

		public static class Length
		{
			public const double Inch = 0.0254;
			public const double Foot = 0.30479999999999996;
			public const double Mile = 1609.3439999999998;
			public const double Fathom = 1.8288;
			public const double NauticalMile = 1852;

			public const double Kilometre = Kilo;

			public const double Millimetre = Milli;

			public const double Micrometre = Micro;

			public const double Centimetre = Centi;

			public const double Yard = 0.9143999999999999;
		}

		public static class Mass
		{
			public const double Milligram = Micro;
			public const double Gram = Milli;
			public const double Pound = 0.45359237;
			public const double Tonne = Kilo;
			public const double Ton = 1016.0469088000001;
			/// <summary>
			/// 2000 × 0.45359237 = 907.18474; the mass base is the kilogram, since Gram is 1E-3.
			/// </summary>
			public const double USTon = 2000 * Mass.Pound;
		}

		public static class Power
		{
			public const double Horsepower = 745.7;

			public const double Kilowatt = Kilo;
			/// <summary>
			/// Per-second power factors reuse the energy factors directly, because the second's
			/// factor is 1.
			/// </summary>
			public const double FootPoundalsPerSecond = Energy.FootPoundal;
			public const double CaloriesPerSecond = Energy.Calorie;
			public const double KilocaloriesPerSecond = Energy.Kilocalorie;
		}

		public static class Pressure
		{
			public const double InHg = 3386.389;
			public const double InH20 = 249.08891680981;
			public const double Bar = 100000;
			public const double Millibar = 100;
			public const double Kilopascal = Kilo;
			public const double MegaPascal = Mega;
			/// <summary>
			/// Divides the pound-force factor by the square-inch area: 4.4482216152605 / 0.00064516
			/// ≈ 6894.757.
			/// </summary>
			public const double Psi = Force.PoundForce / (Length.Inch * Length.Inch);
		}

		public static class Proportion
		{
			public const double Percentage = Centi;
			public const double PartsPerMillion = Micro;
		}

		public static class Resistance
		{
			public const double Milliohm = Milli;

			public const double KiloOhm = Kilo;
			public const double MegaOhm = Mega;
		}

		public static class Time
		{
			public const double Nanosecond = Nano;

			public const double Microsecond = Micro;

			public const double Millisecond = Milli;

			/// <summary>
			/// Time factors are in seconds, so a minute is 60 and an hour is 3600.
			/// </summary>
			public const double Minute = 60;
			public const double Hour = 3600;
		}

		public static class Torque
		{
			public const double KilogramForceMetre = 9.80665;

			// Torque in FPS units, in N/m.
			public const double PoundalFoot = 0.04214011009380479;

			// Torque in Wifh units, in N/m.
			public const double PoundForceFoot = 1.3558179483314001;

			public const double FootPoundForce = PoundForceFoot;
		}

		public static class Velocity
		{
			/// <summary>
			/// 1609.344 / 3600 ≈ 0.44704, and KilometrePerHour is 1000 / 3600 ≈ 0.27778.
			/// </summary>
			public const double MilesPerHour = Length.Mile / Time.Hour;
			public const double FeetPerSecond = Length.Foot;
			public const double KilometrePerHour = Length.Kilometre / Time.Hour;
			public const double InchesPerSecond = Length.Inch;
			public const double MillimetresPerSecond = Length.Millimetre;
			public const double FeetPerMinute = Length.Foot / Time.Minute;
			public const double Mach = 331.5;
			/// <summary>
			/// Uses the literal 1852, the same value as Length.NauticalMile, over 3600 ≈ 0.51444.
			/// </summary>
			public const double Knot = 1852 / Time.Hour;
		}

		public static class Voltage
		{
			public const double Microvolt = Micro;
			public const double Millivolt = Milli;
			public const double Kilovolt = Kilo;
		}

		public static class Volume
		{
			/// <summary>
			/// 0.1 cubed ≈ 0.001, so volumes are in cubic metres, and CubicCentimetre is 0.01 cubed
			/// ≈ 1E-6.
			/// </summary>
			public const double Litre = Deci * Deci * Deci;
			public const double Gallon = 0.00454609;
			public const double USGallon = 0.003785411784;
			/// <summary>
			/// 0.003785411784 / 8 ≈ 0.000473176.
			/// </summary>
			public const double USPint = USGallon / 8;
			public const double CubicCentimetre = Centi * Centi * Centi;
			public const double CubicInch = 0.000016387064;
			public const double CubicFoot = 0.02831684659199999;
			public const double CubicYard = 0.7645548579839997;
		}

		public static class VolumetricFlowRate
		{
			/// <summary>
			/// The flow base is cubic metres per second, so per minute is 1 / 60 ≈ 0.016667 and per
			/// hour is 1 / 3600 ≈ 0.00027778.
			/// </summary>
			public const double CubicMetresPerMinute = 1 / Time.Minute;
			public const double CubicMetresPerHour = 1 / Time.Hour;
			public const double LitresPerSecond = Volume.Litre;
			/// <summary>
			/// Milli * Kilo is 1, leaving Litre / Minute: 0.001 / 60 ≈ 1.6667E-5.
			/// </summary>
			public const double LitresPerMinute = Milli * Kilo * Volume.Litre / Time.Minute;
			public const double LitresPerHour = Volume.Litre / Time.Hour;
			public const double GallonsPerSecond = Volume.Gallon;
			public const double GallonsPerMinute = Volume.Gallon / Time.Minute;
			public const double GallonsPerHour = Volume.Gallon / Time.Hour;
			public const double USGallonsPerSecond = Volume.USGallon;
			public const double USGallonsPerMinute = Volume.USGallon / Time.Minute;
			public const double USGallonsPerHour = Volume.USGallon / Time.Hour;
			public const double CubicInchesPerSecond = Volume.CubicInch;
			public const double CubicInchesPerMinute = Volume.CubicInch / Time.Minute;
			public const double CubicInchesPerHour = Volume.CubicInch / Time.Hour;
			public const double CubicFeetPerSecond = Volume.CubicFoot;
			public const double CubicFeetPerMinute = Volume.CubicFoot / Time.Minute;
			public const double CubicFeetPerHour = Volume.CubicFoot / Time.Hour;
			public const double CubicYardsPerSecond = Volume.CubicYard;
			public const double CubicYardsPerMinute = Volume.CubicYard / Time.Minute;
			public const double CubicYardsPerHour = Volume.CubicYard / Time.Hour;
		}
	}
}
