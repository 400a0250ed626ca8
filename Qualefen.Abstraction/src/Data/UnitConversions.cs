/*
 * Holds compile-time multipliers that turn a value in a named unit into the base unit of its
 * quantity, such as metres, kilograms, seconds, radians, newtons, joules, watts or pascals. A
 * value in the base unit is the value times the factor, and dividing by the factor converts back;
 * for example 5 × Length.Foot gives about 1.524 metres. Nested static classes group the factors by
 * quantity. Many factors are built from the prefixes or from other groups' constants, and the
 * compiler evaluates each chain in double precision.
 */
namespace Qualefen.Data {
	/// <summary>
	/// Declared without an access modifier, so the class is internal and its constants are visible
	/// only within this assembly.
	/// </summary>
	static class UnitConversions {
		public const double Nano = 1e-9;
		public const double Micro = 1e-6;
		public const double Milli = 0.001;
		public const double Centi = 0.01;
		public const double Deci = 0.1;
		public const double Kilo = 1000.0;
		public const double Mega = 1000000.0;

		/// <summary>
		/// Factors to metres per second squared. StandardGravities also feeds Force.KilogramForce,
		/// so changing it changes Torque.KilogramForceMetre as well.
		/// </summary>
		public static class Acceleration {
			public const double StandardGravities = 9.80665;
			public const double FeetPerSecondSquared = Length.Foot * 1;
			public const double MillimetresPerSecondSquared = Milli * 1;
		}
		public static class Angle {
			public const double Degree = System.Math.PI / 180;
			public const double Revolution = System.Math.PI * 2;
		}
		public static class AngularAcceleration {
			public const double DegreesPerSecondSquared = Angle.Degree * 1;
		}
		public static class AngularVelocity {
			public const double DegreesPerSecond = Angle.Degree * 1;
			public const double RevolutionsPerSecond = Angle.Revolution * 1;
			/// <summary>
			/// Dividing by 60 turns a rate per second into a rate per minute: 2π/60 ≈ 0.10472
			/// rad/s, and the next line multiplies that by 1000 to give about 104.72.
			/// </summary>
			public const double RevolutionsPerMinute = RevolutionsPerSecond / 60;
			public const double KiloRevolutionsPerMinute = RevolutionsPerMinute * Kilo;
		}
		public static class Current {
			public const double Microamp = Micro * 1;
			public const double Milliamp = Milli * 1;
		}
		public static class Energy {
			public const double Calorie = 4.1868;
			public const double Kilocalorie = Calorie * Kilo;
			/// <summary>
			/// Power.Kilowatt × Time.Hour = 1000 × 3600 = 3,600,000 joules. Energy and Power refer
			/// to each other's members, which C# allows only while no constant depends on itself
			/// through a cycle.
			/// </summary>
			public const double KilowattHour = Power.Kilowatt * Time.Hour;
			public const double FootPoundal = Power.FootPoundalsPerSecond * 1;
		}
		public static class Force {
			// A definition is: 1lbf = 1lb * 32.1740485564304 ft/s²
			public const double PoundForce = 4.4482216152605;
			// Poundal is approximately 0.138254954376
			// A definition is: 1pdl = 1lb * 1 ft/s²
			public const double Poundal = 0.138254954376;
			/// <summary>
			/// Equals 9.80665 newtons; TonneForce below is this value times 1000, written as a
			/// literal.
			/// </summary>
			public const double KilogramForce = Acceleration.StandardGravities * 1;
			public const double TonneForce = 9806.65;
			// Force.TonForce is 9964.01641818352
			public const double TonForce = 9964.01641818352;
			public const double USTonForce = 8896.443230521;
		}
		public static class Frequency {
			public const double Kilohertz = Kilo * 1;
			public const double Megahertz = Mega * 1;
		}
		/// <summary>
		/// Factors to metres per cubic metre. Each literal matches a Length constant divided by a
		/// Volume constant, for example 1609.344 / 0.003785411784 ≈ 425143.707 for
		/// MilesPerUSGallon.
		/// </summary>
		public static class FuelConsumption {
			// MilesPerUSGallons is 425143.707430272
			public const double MilesPerUSGallon = 425143.70743027196;
			// MilesPerGallons is 354006.18993464706
			public const double MilesPerGallon = 354006.1899346471;
			// KilometresPerLitre is 1000000.0000000
			public const double KilometresPerLitre = 999999.9999999998;
		}
		public static class Length {
			public const double Inch = 0.0254;
			public const double Foot = 0.30479999999999996;
			public const double Mile = 1609.3439999999998;
			public const double Fathom = 1.8288;
			public const double NauticalMile = 1852.0;
			public const double Kilometre = Kilo * 1;
			public const double Millimetre = Milli * 1;
			public const double Micrometre = Micro * 1;
			public const double Centimetre = Centi * 1;
			public const double Yard = 0.9143999999999999;
		}
		public static class Mass {
			/// <summary>
			/// The base is the kilogram, so a milligram is 1e-6 and a gram is 0.001.
			/// </summary>
			public const double Milligram = Micro * 1;
			public const double Gram = Milli * 1;
			public const double Pound = 0.45359237;
			public const double Tonne = Kilo * 1;
			public const double Ton = 1016.0469088000001;
			public const double USTon = 907.18474;
		}
		public static class Power {
			public const double Horsepower = 745.7;
			public const double Kilowatt = Kilo * 1;
			public const double FootPoundalsPerSecond = 0.04214011009380479;
			public const double CaloriesPerSecond = Energy.Calorie * 1;
			public const double KilocaloriesPerSecond = Energy.Kilocalorie * 1;
		}
		public static class Pressure {
			public const double InHg = 3386.389;
			public const double InH20 = 249.08891680981;
			/// <summary>
			/// Kilo × 100 = 100,000 pascals; Millibar's literal 100 is a thousandth of that.
			/// </summary>
			public const double Bar = Kilo * 100;
			public const double Millibar = 100.0;
			public const double Kilopascal = Kilo * 1;
			public const double MegaPascal = Mega * 1;
			public const double Psi = 6894.757293168361;
		}
		public static class Resistance {
			public const double Milliohm = Milli * 1;
			public const double KiloOhm = Kilo * 1;
			public const double MegaOhm = Mega * 1;
		}
		public static class Time {
			public const double Nanosecond = 1e-9;
			public const double Microsecond = 1e-6;
			public const double Millisecond = 0.001;
			public const double Minute = 60;
			public const double Hour = Minute * 60;
		}
		public static class Torque {
			public const double KilogramForceMetre = Force.KilogramForce * 1;
			public const double PoundalFoot = Energy.FootPoundal;
			public const double PoundForceFoot = 1.3558179483314001;
			public const double FootPoundForce = PoundForceFoot;
		}
		public static class UnitOne {
			/// <summary>
			/// Dimensionless factors: 100/10000 = 0.01 per percent, and 1/1,000,000 per part per
			/// million.
			/// </summary>
			public const double Percentage = (100.0 / 10000.0);
			public const double PartsPerMillion = (1.0 / 1000000.0);
		}
		public static class Velocity {
			public const double MilesPerHour = 0.44703999999999994;
			public const double FeetPerSecond = Length.Foot * 1;
			/// <summary>
			/// 1000 m ÷ 3600 s ≈ 0.27778 m/s for each km/h; Knot uses the same division with 1852 m
			/// and gives about 0.51444.
			/// </summary>
			public const double KilometrePerHour = (Length.Kilometre * 1) / Time.Hour;
			/// <summary>
			/// FeetPerSecond equals Length.Foot, so the division yields exactly 1 and the result is
			/// Length.Inch, 0.0254; MillimetresPerSecond reduces the same way to 0.001.
			/// </summary>
			public const double InchesPerSecond = Velocity.FeetPerSecond / Length.Foot * Length.Inch;
			public const double MillimetresPerSecond = Velocity.FeetPerSecond / Length.Foot * Milli;
			public const double FeetPerMinute = 0.0050799999999999994;
			public const double Mach = 331.5;
			public const double Knot = (Length.NauticalMile * 1) / Time.Hour;
		}
		public static class Voltage {
			public const double Microvolt = Micro * 1;
			public const double Millivolt = Milli * 1;
			public const double Kilovolt = Kilo * 1;
		}
		public static class Volume {
			/// <summary>
			/// Deci cubed: a litre is 0.1 m × 0.1 m × 0.1 m, about 0.001 cubic metres.
			/// </summary>
			public const double Litre = (Deci * Deci * Deci) * 1;
			public const double Gallon = 0.00454609;
			public const double USGallon = 0.003785411784;
			public const double USPint = 0.000473176473;
			public const double CubicCentimetre = 1.0000000000000002e-06;
			public const double CubicInch = 1.6387064e-05;
			public const double CubicFoot = 0.02831684659199999;
		}
	}
}
