/*
 * Translates between the legacy Unit and Quantity enums and the GalriRa unit and quantity tags. It
 * also converts values between units using a gain and an offset read from the UnitAttribute on
 * each Unit enum field. The tag tables are fixed static dictionaries. The two attribute
 * dictionaries start empty and are filled only by InitializeUnitsDatabase, so it must run before
 * Convert, Gain, Offset, Units or UnitName, or their lookups throw KeyNotFoundException. Unit.SI
 * is a placeholder resolved per quantity: either to the registered unit whose attribute has IsSI
 * set, or to the quantity's SI tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Qualefen.Data;
using GalriRa.Tags;
using GalriRa.Tags.Schema;
using Qualefen.Attributes;
using static GalriRa.Tags.QuantityTags;
using static GalriRa.Tags.UnitTags;
using static GalriRa.Tags.Schema.PseudoUnitTags;

namespace Qualefen.Data
{
	[Obsolete("This class should not be used unless in circumstances to provide backwards compatability between Unit/Quantity enums and tags.")]
	public static class UnitsDatabase
	{
		/// <summary>
		/// Not an exact inverse of FromUnit: each pseudo SI tag (for example LengthSI) also maps to
		/// its quantity's concrete SI unit (Unit.Metre), and no tag maps back to Unit.SI.
		/// </summary>
		public static IReadOnlyDictionary<UnitTag, Unit> ToUnit => s_toUnit;
		/// <summary>
		/// The Proportion tag maps to Quantity.UnitOne; every other entry keeps the same name on
		/// both sides.
		/// </summary>
		public static IReadOnlyDictionary<QuantityTag, Quantity> ToQuantity => s_toQuantity;

		/// <summary>
		/// Unit.SI has no single unit tag, so it maps to the Si pseudo tag; other units throw if
		/// missing from s_fromUnit.
		/// </summary>
		public static UnitTag? FromUnit( Unit unit ) => unit == Unit.SI ? Si : s_fromUnit[ unit ];

		/// <summary>
		/// With a quantity known, Unit.SI resolves to that quantity's concrete SI unit tag instead
		/// of the pseudo tag.
		/// </summary>
		public static UnitTag FromUnit( Unit unit, Quantity quantity ) => unit != Unit.SI ? s_fromUnit[ unit ] : s_fromQuantityToSiUnitTag[ quantity ];

		/// <summary>
		/// Uses both the unit and the quantity of the argument, so a Unit.SI value becomes that
		/// quantity's concrete SI tag rather than the pseudo tag.
		/// </summary>
		public static UnitTag FromUnit( [ValidatedNotNull] IUnitWithQuantity unitWithQuantity ) =>
			UnitsDatabase.FromUnit( unitWithQuantity.Unit, unitWithQuantity.Quantity );

		/// <summary>
		/// Takes the value to the SI unit with the start unit's gain and offset, then out of SI
		/// with the end unit's. For example, a start unit with gain 2 and offset 5 and an end unit
		/// with gain 4 and offset 1 turn 3 into (3*2 + 5 - 1) / 4 = 2.5.
		/// </summary>
		public static double Convert(double startValue, Quantity quantity, Unit startUnit, Unit endUnit)
		{
			// Unit.SI is resolved to the quantity's SI unit before lookup, since it has no
			// attribute entry of its own.
			startUnit = TryConvertFromSI( quantity, startUnit );
			// Resolving both ends lets callers mix Unit.SI with named units. Unit.Default is not
			// resolved here and has no attribute entry, so it throws below.
			endUnit = TryConvertFromSI( quantity, endUnit );

			// Throws KeyNotFoundException if the database is not initialized or the unit has no
			// registered attribute.
			var igu = s_unitToUnitAttribute[ startUnit ];
			var ogu = s_unitToUnitAttribute[ endUnit ];

			// Applying the end unit's offset before dividing by its gain is what makes offset
			// scales such as temperatures come out right; dividing first would scale the offset.
			return ( startValue * igu.Gain + igu.Offset - ogu.Offset ) / ogu.Gain;
		}

		/// <summary>
		/// Convert is linear, so Convert(v) equals v * Gain + Offset for the same arguments; with
		/// the example figures above, Gain is 2 / 4 = 0.5.
		/// </summary>
		public static double Gain( Quantity quantity, Unit startUnit, Unit endUnit )
		{
			startUnit = TryConvertFromSI( quantity, startUnit );
			endUnit = TryConvertFromSI( quantity, endUnit );

			var igu = s_unitToUnitAttribute[ startUnit ];
			var ogu = s_unitToUnitAttribute[ endUnit ];

			return igu.Gain / ogu.Gain;
		}

		/// <summary>
		/// With the example figures, (5 - 1) / 4 = 1, and 3 * 0.5 + 1 = 2.5 matches Convert. The
		/// result is zero whenever both units have the same offset.
		/// </summary>
		public static double Offset( Quantity quantity, Unit startUnit, Unit endUnit )
		{
			startUnit = TryConvertFromSI( quantity, startUnit );
			endUnit = TryConvertFromSI( quantity, endUnit );

			var igu = s_unitToUnitAttribute[ startUnit ];
			var ogu = s_unitToUnitAttribute[ endUnit ];

			return ( igu.Offset - ogu.Offset ) / ogu.Gain;
		}

		/// <summary>
		/// Returns every declared Quantity value, whether or not any unit is registered for it;
		/// Units throws for a quantity that no UnitAttribute names.
		/// </summary>
		public static Quantity[] Quantities()
		{
			var values = (Quantity[])Enum.GetValues( typeof( Quantity ) );
			return values;
		}

		/// <summary>
		/// Yields units in the order AddUnits registered them, which follows Enum.GetNames. Unit.SI
		/// and Unit.Default never appear.
		/// </summary>
		public static IEnumerable<Unit> Units( Quantity quantity ) =>
			s_quantityUnitAttributes[ quantity ].Select( u => u.Unit );

		/// <summary>
		/// The name is the enum field name that AddUnits wrote into the attribute, so Unit.SI
		/// reports the name of the quantity's SI unit.
		/// </summary>
		public static string UnitName( Quantity quantity, Unit unit )
		{
			unit = TryConvertFromSI( quantity, unit );
			return s_unitToUnitAttribute[ unit ].UnitName;
		}

		/// <summary>
		/// Unit.SI counts as valid for any quantity without a lookup; other units need a registered
		/// unit for that quantity, and an unknown quantity throws.
		/// </summary>
		public static bool IsValidUnit( Quantity quantity, Unit unit ) =>
			unit == Unit.SI || s_quantityUnitAttributes[ quantity ].Any( u => u.Unit == unit );

		#region Private features

		/// <summary>
		/// Has one entry per concrete unit. Unit.SI and Unit.Default have none, so the one-argument
		/// FromUnit handles SI itself and throws for Default.
		/// </summary>
		private static readonly IReadOnlyDictionary<Unit, UnitTag> s_fromUnit = new Dictionary<Unit, UnitTag >()
		{
			[Unit.None] = UnitTags.None,
			[Unit.Metre] = Metre,
			[Unit.Feet] = Feet,
			[Unit.Inch] = Inch,
			[Unit.Mile] = Mile,
			[Unit.Kilometre] = Kilometre,
			[Unit.Millimetre] = Millimetre,
			[Unit.NauticalMile] = NauticalMile,
			[Unit.Fathom] = Fathom,
			[Unit.Micrometre] = Micrometre,
			[Unit.Centimetre] = Centimetre,
			[Unit.Yard] = Yard,
			[Unit.Metre_3] = Metre_3,
			[Unit.Litre] = Litre,
			[Unit.Gallon] = Gallon,
			[Unit.USGallon] = USGallon,
			[Unit.USPint] = USPint,
			[Unit.CC] = CC,
			[Unit.CubicInch] = CubicInch,
			[Unit.CubicFoot] = CubicFoot,
			[Unit.Mps] = Mps,
			[Unit.Mph] = Mph,
			[Unit.Fps] = Fps,
			[Unit.Kph] = Kph,
			[Unit.Ips] = Ips,
			[Unit.MMps] = MMps,
			[Unit.Fpm] = Fpm,
			[Unit.Mach] = Mach,
			[Unit.Knot] = Knot,
			[Unit.Kelvin] = Kelvin,
			[Unit.Centigrade] = Centigrade,
			[Unit.Fahrenheit] = Fahrenheit,
			[Unit.DeltaKelvin] = DeltaKelvin,
			[Unit.DeltaCentigrade] = DeltaCentigrade,
			[Unit.DeltaFahrenheit] = DeltaFahrenheit,
			[Unit.Second] = Second,
			[Unit.Minute] = Minute,
			[Unit.Hour] = Hour,
			[Unit.Microsecond] = Microsecond,
			[Unit.Millisecond] = Millisecond,
			[Unit.Nanosecond] = Nanosecond,
			[Unit.Radian] = Radian,
			[Unit.Degree] = Degree,
			[Unit.DegreeAtdc] = DegreeAtdc,
			[Unit.DegreeBtdc] = DegreeBtdc,
			[Unit.RadianPerSecond] = RadianPerSecond,
			[Unit.Rpm] = Rpm,
			[Unit.Rps] = Rps,
			[Unit.DegreesPerSecond] = DegreesPerSecond,
			[Unit.Krpm] = Krpm,
			[Unit.Pascal] = Pascal,
			[Unit.Psi] = Psi,
			[Unit.InHg] = InHg,
			[Unit.Bar] = Bar,
			[Unit.Millibar] = Millibar,
			[Unit.Kilopascal] = Kilopascal,
			[Unit.InH2O] = InH2O,
			[Unit.MegaPascal] = MegaPascal,
			[Unit.Mps_2] = Mps_2,
			[Unit.g] = G,
			[Unit.Fps_2] = Fps_2,
			[Unit.MMps_2] = MMps_2,
			[Unit.Volt] = Volt,
			[Unit.Millivolt] = Millivolt,
			[Unit.Microvolt] = Microvolt,
			[Unit.Kilovolt] = Kilovolt,
			[Unit.Amp] = Amp,
			[Unit.Milliamp] = Milliamp,
			[Unit.Microamp] = Microamp,
			[Unit.Kilogram] = Kilogram,
			[Unit.Milligram] = Milligram,
			[Unit.Pound] = Pound,
			[Unit.Gram] = Gram,
			[Unit.Tonne] = Tonne,
			[Unit.Ton] = Ton,
			[Unit.USTon] = USTon,
			[Unit.Newton] = Newton,
			[Unit.KilogramForce] = KilogramForce,
			[Unit.PoundForce] = PoundForce,
			[Unit.TonneForce] = TonneForce,
			[Unit.TonForce] = TonForce,
			[Unit.USTonForce] = USTonForce,
			[Unit.NewtonMetre] = NewtonMetre,
			[Unit.KilogramForceMetre] = KilogramForceMetre,
			[Unit.PoundalFoot] = PoundalFoot,
			[Unit.PoundForceFoot] = PoundForceFoot,
			[Unit.PartsPerOne] = PartsPerOne,
			[Unit.Percent] = Percent,
			[Unit.PartsPerMillion] = PartsPerMillion,
			[Unit.MetrePerCubicMetre] = MetrePerCubicMetre,
			[Unit.USMpg] = USMpg,
			[Unit.KilometrePerLitre] = KilometrePerLitre,
			[Unit.Mpg] = Mpg,
			[Unit.Watt] = Watt,
			[Unit.Kilowatt] = Kilowatt,
			[Unit.Horsepower] = Horsepower,
			[Unit.FootPoundalPerSecond] = FootPoundalPerSecond,
			[Unit.CaloriePerSecond] = CaloriePerSecond,
			[Unit.KilocaloriePerSecond] = KilocaloriePerSecond,
			[Unit.Joule] = Joule,
			[Unit.KilowattHour] = KilowattHour,
			[Unit.FootPoundal] = FootPoundal,
			[Unit.Calorie] = Calorie,
			[Unit.Kilocalorie] = Kilocalorie,
			[Unit.UnixSeconds] = UnixSeconds,
			[Unit.Ohm] = Ohm,
			[Unit.MegaOhm] = MegaOhm,
			[Unit.KiloOhm] = KiloOhm,
			[Unit.Milliohm] = Milliohm,
			[Unit.Hertz] = Hertz,
			[Unit.Megahertz] = Megahertz,
			[Unit.Kilohertz] = Kilohertz,
			[Unit.Radianps_2] = Radianps_2,
			[Unit.Degreeps_2] = Degreeps_2,
		};
		/// <summary>
		/// Used only by the two-argument FromUnit to turn Unit.SI into a concrete tag.
		/// Quantity.UnitOne pairs with PartsPerOne.
		/// </summary>
		private static readonly IReadOnlyDictionary<Quantity, UnitTag > s_fromQuantityToSiUnitTag = new Dictionary<Quantity, UnitTag>()
		{
			[Quantity.None] = UnitTags.None,
			[Quantity.Length] = Metre,
			[Quantity.Volume] = Metre_3,
			[Quantity.Velocity] = Mps,
			[Quantity.Temperature] = Kelvin,
			[Quantity.RelativeTemperature] = DeltaKelvin,
			[Quantity.Time] = Second,
			[Quantity.Angle] = Radian,
			[Quantity.AngularVelocity] = RadianPerSecond,
			[Quantity.Pressure] = Pascal,
			[Quantity.Acceleration] = Mps_2,
			[Quantity.Voltage] = Volt,
			[Quantity.Current] = Amp,
			[Quantity.Mass] = Kilogram,
			[Quantity.Force] = Newton,
			[Quantity.Torque] = NewtonMetre,
			[Quantity.UnitOne] = PartsPerOne,
			[Quantity.FuelConsumption] = MetrePerCubicMetre,
			[Quantity.Power] = Watt,
			[Quantity.Energy] = Joule,
			[Quantity.UnixTime] = UnixSeconds,
			[Quantity.Resistance] = Ohm,
			[Quantity.Frequency] = Hertz,
			[Quantity.AngularAcceleration] = Radianps_2
		};

		/// <summary>
		/// Backs ToUnit. Concrete tags map back one to one, while the pseudo SI tags below share
		/// targets with them, so Unit.Metre is reached from both Metre and LengthSI.
		/// </summary>
		private static readonly IReadOnlyDictionary<UnitTag, Unit> s_toUnit = new Dictionary<UnitTag, Unit>()
		{
			[UnitTags.None] = Unit.None,
			[Metre] = Unit.Metre,
			[Feet] = Unit.Feet,
			[Inch] = Unit.Inch,
			[Mile] = Unit.Mile,
			[Kilometre] = Unit.Kilometre,
			[Millimetre] = Unit.Millimetre,
			[NauticalMile] = Unit.NauticalMile,
			[Fathom] = Unit.Fathom,
			[Micrometre] = Unit.Micrometre,
			[Centimetre] = Unit.Centimetre,
			[Yard] = Unit.Yard,
			[Metre_3] = Unit.Metre_3,
			[Litre] = Unit.Litre,
			[Gallon] = Unit.Gallon,
			[USGallon] = Unit.USGallon,
			[USPint] = Unit.USPint,
			[CC] = Unit.CC,
			[CubicInch] = Unit.CubicInch,
			[CubicFoot] = Unit.CubicFoot,
			[Mps] = Unit.Mps,
			[Mph] = Unit.Mph,
			[Fps] = Unit.Fps,
			[Kph] = Unit.Kph,
			[Ips] = Unit.Ips,
			[MMps] = Unit.MMps,
			[Fpm] = Unit.Fpm,
			[Mach] = Unit.Mach,
			[Knot] = Unit.Knot,
			[Kelvin] = Unit.Kelvin,
			[Centigrade] = Unit.Centigrade,
			[Fahrenheit] = Unit.Fahrenheit,
			[DeltaKelvin] = Unit.DeltaKelvin,
			[DeltaCentigrade] = Unit.DeltaCentigrade,
			[DeltaFahrenheit] = Unit.DeltaFahrenheit,
			[Second] = Unit.Second,
			[Minute] = Unit.Minute,
			[Hour] = Unit.Hour,
			[Microsecond] = Unit.Microsecond,
			[Millisecond] = Unit.Millisecond,
			[Nanosecond] = Unit.Nanosecond,
			[Radian] = Unit.Radian,
			[Degree] = Unit.Degree,
			[DegreeAtdc] = Unit.DegreeAtdc,
			[DegreeBtdc] = Unit.DegreeBtdc,
			[RadianPerSecond] = Unit.RadianPerSecond,
			[Rpm] = Unit.Rpm,
			[Rps] = Unit.Rps,
			[DegreesPerSecond] = Unit.DegreesPerSecond,
			[Krpm] = Unit.Krpm,
			[Pascal] = Unit.Pascal,
			[Psi] = Unit.Psi,
			[InHg] = Unit.InHg,
			[Bar] = Unit.Bar,
			[Millibar] = Unit.Millibar,
			[Kilopascal] = Unit.Kilopascal,
			[InH2O] = Unit.InH2O,
			[MegaPascal] = Unit.MegaPascal,
			[Mps_2] = Unit.Mps_2,
			[G] = Unit.g,
			[Fps_2] = Unit.Fps_2,
			[MMps_2] = Unit.MMps_2,
			[Volt] = Unit.Volt,
			[Millivolt] = Unit.Millivolt,
			[Microvolt] = Unit.Microvolt,
			[Kilovolt] = Unit.Kilovolt,
			[Amp] = Unit.Amp,
			[Milliamp] = Unit.Milliamp,
			[Microamp] = Unit.Microamp,
			[Kilogram] = Unit.Kilogram,
			[Milligram] = Unit.Milligram,
			[Pound] = Unit.Pound,
			[Gram] = Unit.Gram,
			[Tonne] = Unit.Tonne,
			[Ton] = Unit.Ton,
			[USTon] = Unit.USTon,
			[Newton] = Unit.Newton,
			[KilogramForce] = Unit.KilogramForce,
			[PoundForce] = Unit.PoundForce,
			[TonneForce] = Unit.TonneForce,
			[TonForce] = Unit.TonForce,
			[USTonForce] = Unit.USTonForce,
			[NewtonMetre] = Unit.NewtonMetre,
			[KilogramForceMetre] = Unit.KilogramForceMetre,
			[PoundalFoot] = Unit.PoundalFoot,
			[PoundForceFoot] = Unit.PoundForceFoot,
			[PartsPerOne] = Unit.PartsPerOne,
			[Percent] = Unit.Percent,
			[PartsPerMillion] = Unit.PartsPerMillion,
			[MetrePerCubicMetre] = Unit.MetrePerCubicMetre,
			[USMpg] = Unit.USMpg,
			[KilometrePerLitre] = Unit.KilometrePerLitre,
			[Mpg] = Unit.Mpg,
			[Watt] = Unit.Watt,
			[Kilowatt] = Unit.Kilowatt,
			[Horsepower] = Unit.Horsepower,
			[FootPoundalPerSecond] = Unit.FootPoundalPerSecond,
			[CaloriePerSecond] = Unit.CaloriePerSecond,
			[KilocaloriePerSecond] = Unit.KilocaloriePerSecond,
			[Joule] = Unit.Joule,
			[KilowattHour] = Unit.KilowattHour,
			[FootPoundal] = Unit.FootPoundal,
			[Calorie] = Unit.Calorie,
			[Kilocalorie] = Unit.Kilocalorie,
			[UnixSeconds] = Unit.UnixSeconds,
			[Ohm] = Unit.Ohm,
			[MegaOhm] = Unit.MegaOhm,
			[KiloOhm] = Unit.KiloOhm,
			[Milliohm] = Unit.Milliohm,
			[Hertz] = Unit.Hertz,
			[Megahertz] = Unit.Megahertz,
			[Kilohertz] = Unit.Kilohertz,
			[Radianps_2] = Unit.Radianps_2,
			[Degreeps_2] = Unit.Degreeps_2,

			// Pseudo units

			[LengthSI] = Unit.Metre,
			[VolumeSI] = Unit.Metre_3,
			[VelocitySI] = Unit.Mps,
			[TemperatureSI] = Unit.Kelvin,
			[RelativeTemperatureSI] = Unit.DeltaKelvin,
			[TimeSI] = Unit.Second,
			[AngleSI] = Unit.Radian,
			[AngularVelocitySI] = Unit.RadianPerSecond,
			[PressureSI] = Unit.Pascal,
			[AccelerationSI] = Unit.Mps_2,
			[VoltageSI] = Unit.Volt,
			[CurrentSI] = Unit.Amp,
			[MassSI] = Unit.Kilogram,
			[ForceSI] = Unit.Newton,
			[TorqueSI] = Unit.NewtonMetre,
			[ProportionSI] = Unit.PartsPerOne,
			[FuelConsumptionSI] = Unit.MetrePerCubicMetre,
			[PowerSI] = Unit.Watt,
			[EnergySI] = Unit.Joule,
			[UnixTimeSI] = Unit.UnixSeconds,
			[ResistanceSI] = Unit.Ohm,
			[FrequencySI] = Unit.Hertz,
			[AngularAccelerationSI] = Unit.Radianps_2
		};

		/// <summary>
		/// Backs ToQuantity and covers the same quantities as s_fromQuantityToSiUnitTag, keyed by
		/// tag.
		/// </summary>
		private static readonly IReadOnlyDictionary< QuantityTag, Quantity > s_toQuantity = new Dictionary<QuantityTag, Quantity>()
		{
			[Acceleration] = Quantity.Acceleration,
			[Angle] = Quantity.Angle,
			[AngularAcceleration] = Quantity.AngularAcceleration,
			[AngularVelocity] = Quantity.AngularVelocity,
			[Current] = Quantity.Current,
			[Energy] = Quantity.Energy,
			[Force] = Quantity.Force,
			[Frequency] = Quantity.Frequency,
			[FuelConsumption] = Quantity.FuelConsumption,
			[Length] = Quantity.Length,
			[Mass] = Quantity.Mass,
			[Power] = Quantity.Power,
			[Pressure] = Quantity.Pressure,
			[RelativeTemperature] = Quantity.RelativeTemperature,
			[Resistance] = Quantity.Resistance,
			[Temperature] = Quantity.Temperature,
			[Time] = Quantity.Time,
			[Torque] = Quantity.Torque,
			[Proportion] = Quantity.UnitOne,
			[UnixTime] = Quantity.UnixTime,
			[QuantityTags.None] = Quantity.None,
			[Velocity] = Quantity.Velocity,
			[Voltage] = Quantity.Voltage,
			[Volume] = Quantity.Volume
		};

		/// <summary>
		/// Guards AddUnits so that repeated initialization does not hit the duplicate-key Add
		/// calls.
		/// </summary>
		private static bool s_isinitialized;
		public static void InitializeUnitsDatabase()
		{
			if ( !s_isinitialized )
			{
				// The flag is set before AddUnits runs, so a later call returns at once even if
				// the first registration threw partway and left the dictionaries partly filled.
				s_isinitialized = true;
				UnitsDatabase.AddUnits();
			}
		}

		private static void AddUnits()
		{
			var unitType = typeof(Unit);
			var names = Enum.GetNames(unitType);
			// SI and Default are not registered: SI is resolved through TryConvertFromSI, and
			// lookups with Default throw. Every other field must carry a UnitAttribute, or First
			// below throws InvalidOperationException.
			var unitNames = names.Where( n => !n.Equals( "SI", System.StringComparison.Ordinal ) && !n.Equals( nameof(Unit.Default), System.StringComparison.Ordinal ) );

			foreach( var unitName in unitNames )
			{
				// If two enum names share one value, Parse gives the same Unit for both and the
				// Add into s_unitToUnitAttribute throws ArgumentException.
				var unit = (Unit)Enum.Parse( unitType, unitName );
				var attributes = unitType.GetRuntimeField( unitName ).GetCustomAttributes( typeof(UnitAttribute), false ).OfType<UnitAttribute>();
				var unitAttribute = attributes.First();
				// The attribute instance is filled in with its own field name and enum value, so
				// the same object serves as the lookup record in both dictionaries.
				unitAttribute.UnitName = unitName;
				unitAttribute.Unit = unit;
				var quantity = unitAttribute.Quantity;
				// A quantity's list is created the first time one of its units is seen, so only
				// quantities with at least one unit get a key.
				if (!UnitsDatabase.s_quantityUnitAttributes.TryGetValue( quantity, out var quantityUnitAttributes ))
				{
					quantityUnitAttributes = new List<UnitAttribute>();
					UnitsDatabase.s_quantityUnitAttributes.Add( quantity, quantityUnitAttributes );
				}
				quantityUnitAttributes.Add( unitAttribute );
				// Each unit may be registered once; a second Add for the same unit throws.
				UnitsDatabase.s_unitToUnitAttribute.Add( unit, unitAttribute );
			}
		}

		/// <summary>
		/// For Unit.SI, returns the first registered unit of the quantity whose IsSI is set; First
		/// throws if there is none.
		/// </summary>
		public static Unit TryConvertFromSI(Quantity quantity, Unit unit) =>
			unit == Unit.SI
			? UnitsDatabase.s_quantityUnitAttributes[ quantity ].First( q => q.IsSI ).Unit
			: unit;

		/// <summary>
		/// Empty until InitializeUnitsDatabase runs; after that it holds one attribute per
		/// registered unit.
		/// </summary>
		private static readonly Dictionary<Unit, UnitAttribute> s_unitToUnitAttribute = new Dictionary<Unit, UnitAttribute>();
		/// <summary>
		/// Lists keep registration order, which decides which unit TryConvertFromSI picks if more
		/// than one unit of a quantity has IsSI set.
		/// </summary>
		private static readonly Dictionary<Quantity, List<UnitAttribute>> s_quantityUnitAttributes = new Dictionary<Quantity, List<UnitAttribute>>();

		#endregion
	}
}
