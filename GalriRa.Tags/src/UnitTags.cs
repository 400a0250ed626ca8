using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags
{
	/// <summary>
	/// Tags providing unique identification  for units.
	/// </summary>
	[GeneratedCode("GalriRa Code Generator", "2.0.1")]
	public static class UnitTags
	{
		/// <summary>
		/// UnitTag representing none.none
		/// </summary>
		public static readonly UnitTag None = new UnitTag("com.qualefen.unit.none.none");
		#region DataType.Area
		
  

				/// <summary>
				/// UnitTag representing area.si
				/// </summary>
				public static readonly UnitTag AreaSI = new UnitTag("com.qualefen.unit.area.si");
		

				/// <summary>
				/// UnitTag representing area.squaremillimetre
				/// </summary>
				public static readonly UnitTag SquareMillimetre = new UnitTag("com.qualefen.unit.area.squaremillimetre");
		

				/// <summary>
				/// UnitTag representing area.squarecentimetre
				/// </summary>
				public static readonly UnitTag SquareCentimetre = new UnitTag("com.qualefen.unit.area.squarecentimetre");
		

				/// <summary>
				/// UnitTag representing area.squaremetre
				/// </summary>
				public static readonly UnitTag SquareMetre = new UnitTag("com.qualefen.unit.area.squaremetre");
		

				/// <summary>
				/// UnitTag representing area.squarekilometre
				/// </summary>
				public static readonly UnitTag SquareKilometre = new UnitTag("com.qualefen.unit.area.squarekilometre");
		

				/// <summary>
				/// UnitTag representing area.squareinch
				/// </summary>
				public static readonly UnitTag SquareInch = new UnitTag("com.qualefen.unit.area.squareinch");
		

				/// <summary>
				/// UnitTag representing area.squarefoot
				/// </summary>
				public static readonly UnitTag SquareFoot = new UnitTag("com.qualefen.unit.area.squarefoot");
		

				/// <summary>
				/// UnitTag representing area.squareyard
				/// </summary>
				public static readonly UnitTag SquareYard = new UnitTag("com.qualefen.unit.area.squareyard");
		

				/// <summary>
				/// UnitTag representing area.squaremile
				/// </summary>
				public static readonly UnitTag SquareMile = new UnitTag("com.qualefen.unit.area.squaremile");
		#endregion

		#region DataType.VolumetricFlowRate
		
  

				/// <summary>
				/// UnitTag representing volumetricflowrate.si
				/// </summary>
				public static readonly UnitTag VolumetricFlowRateSI = new UnitTag("com.qualefen.unit.volumetricflowrate.si");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.litrespersecond
				/// </summary>
				public static readonly UnitTag LitresPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.litrespersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.litresperminute
				/// </summary>
				public static readonly UnitTag LitresPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.litresperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.litresperhour
				/// </summary>
				public static readonly UnitTag LitresPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.litresperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.gallonspersecond
				/// </summary>
				public static readonly UnitTag GallonsPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.gallonspersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.gallonsperminute
				/// </summary>
				public static readonly UnitTag GallonsPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.gallonsperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.gallonsperhour
				/// </summary>
				public static readonly UnitTag GallonsPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.gallonsperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.usgallonspersecond
				/// </summary>
				public static readonly UnitTag USGallonsPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.usgallonspersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.usgallonsperminute
				/// </summary>
				public static readonly UnitTag USGallonsPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.usgallonsperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.usgallonsperhour
				/// </summary>
				public static readonly UnitTag USGallonsPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.usgallonsperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicmetrespersecond
				/// </summary>
				public static readonly UnitTag CubicMetresPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicmetrespersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicmetresperminute
				/// </summary>
				public static readonly UnitTag CubicMetresPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicmetresperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicmetresperhour
				/// </summary>
				public static readonly UnitTag CubicMetresPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicmetresperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicinchespersecond
				/// </summary>
				public static readonly UnitTag CubicInchesPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicinchespersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicinchesperminute
				/// </summary>
				public static readonly UnitTag CubicInchesPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicinchesperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicinchesperhour
				/// </summary>
				public static readonly UnitTag CubicInchesPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicinchesperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicfeetpersecond
				/// </summary>
				public static readonly UnitTag CubicFeetPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicfeetpersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicfeetperminute
				/// </summary>
				public static readonly UnitTag CubicFeetPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicfeetperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicfeetperhour
				/// </summary>
				public static readonly UnitTag CubicFeetPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicfeetperhour");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicyardspersecond
				/// </summary>
				public static readonly UnitTag CubicYardsPerSecond = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicyardspersecond");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicyardsperminute
				/// </summary>
				public static readonly UnitTag CubicYardsPerMinute = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicyardsperminute");
		

				/// <summary>
				/// UnitTag representing volumetricflowrate.cubicyardsperhour
				/// </summary>
				public static readonly UnitTag CubicYardsPerHour = new UnitTag("com.qualefen.unit.volumetricflowrate.cubicyardsperhour");
		#endregion

		#region DataType.Length
		
  

				/// <summary>
				/// UnitTag representing length.si
				/// </summary>
				public static readonly UnitTag LengthSI = new UnitTag("com.qualefen.unit.length.si");
		

				/// <summary>
				/// UnitTag representing length.metre
				/// </summary>
				public static readonly UnitTag Metre = new UnitTag("com.qualefen.unit.length.metre");
		

				/// <summary>
				/// UnitTag representing length.feet
				/// </summary>
				public static readonly UnitTag Feet = new UnitTag("com.qualefen.unit.length.feet");
		

				/// <summary>
				/// UnitTag representing length.inch
				/// </summary>
				public static readonly UnitTag Inch = new UnitTag("com.qualefen.unit.length.inch");
		

				/// <summary>
				/// UnitTag representing length.mile
				/// </summary>
				public static readonly UnitTag Mile = new UnitTag("com.qualefen.unit.length.mile");
		

				/// <summary>
				/// UnitTag representing length.kilometre
				/// </summary>
				public static readonly UnitTag Kilometre = new UnitTag("com.qualefen.unit.length.kilometre");
		

				/// <summary>
				/// UnitTag representing length.millimetre
				/// </summary>
				public static readonly UnitTag Millimetre = new UnitTag("com.qualefen.unit.length.millimetre");
		

				/// <summary>
				/// UnitTag representing length.nauticalmile
				/// </summary>
				public static readonly UnitTag NauticalMile = new UnitTag("com.qualefen.unit.length.nauticalmile");
		

				/// <summary>
				/// UnitTag representing length.fathom
				/// </summary>
				public static readonly UnitTag Fathom = new UnitTag("com.qualefen.unit.length.fathom");
		

				/// <summary>
				/// UnitTag representing length.micrometre
				/// </summary>
				public static readonly UnitTag Micrometre = new UnitTag("com.qualefen.unit.length.micrometre");
		

				/// <summary>
				/// UnitTag representing length.centimetre
				/// </summary>
				public static readonly UnitTag Centimetre = new UnitTag("com.qualefen.unit.length.centimetre");
		

				/// <summary>
				/// UnitTag representing length.yard
				/// </summary>
				public static readonly UnitTag Yard = new UnitTag("com.qualefen.unit.length.yard");
		#endregion

		#region DataType.Volume
		
  

				/// <summary>
				/// UnitTag representing volume.si
				/// </summary>
				public static readonly UnitTag VolumeSI = new UnitTag("com.qualefen.unit.volume.si");
		

				/// <summary>
				/// UnitTag representing volume.metre^3
				/// </summary>
				public static readonly UnitTag Metre_3 = new UnitTag("com.qualefen.unit.volume.metre_3");
		

				/// <summary>
				/// UnitTag representing volume.litre
				/// </summary>
				public static readonly UnitTag Litre = new UnitTag("com.qualefen.unit.volume.litre");
		

				/// <summary>
				/// UnitTag representing volume.gallon
				/// </summary>
				public static readonly UnitTag Gallon = new UnitTag("com.qualefen.unit.volume.gallon");
		

				/// <summary>
				/// UnitTag representing volume.usgallon
				/// </summary>
				public static readonly UnitTag USGallon = new UnitTag("com.qualefen.unit.volume.usgallon");
		

				/// <summary>
				/// UnitTag representing volume.uspint
				/// </summary>
				public static readonly UnitTag USPint = new UnitTag("com.qualefen.unit.volume.uspint");
		

				/// <summary>
				/// UnitTag representing volume.cc
				/// </summary>
				public static readonly UnitTag CC = new UnitTag("com.qualefen.unit.volume.cc");
		

				/// <summary>
				/// UnitTag representing volume.cubicinch
				/// </summary>
				public static readonly UnitTag CubicInch = new UnitTag("com.qualefen.unit.volume.cubicinch");
		

				/// <summary>
				/// UnitTag representing volume.cubicfoot
				/// </summary>
				public static readonly UnitTag CubicFoot = new UnitTag("com.qualefen.unit.volume.cubicfoot");
		#endregion

		#region DataType.Velocity
		
  

				/// <summary>
				/// UnitTag representing velocity.si
				/// </summary>
				public static readonly UnitTag VelocitySI = new UnitTag("com.qualefen.unit.velocity.si");
		

				/// <summary>
				/// UnitTag representing velocity.mps
				/// </summary>
				public static readonly UnitTag Mps = new UnitTag("com.qualefen.unit.velocity.mps");
		

				/// <summary>
				/// UnitTag representing velocity.mph
				/// </summary>
				public static readonly UnitTag Mph = new UnitTag("com.qualefen.unit.velocity.mph");
		

				/// <summary>
				/// UnitTag representing velocity.fps
				/// </summary>
				public static readonly UnitTag Fps = new UnitTag("com.qualefen.unit.velocity.fps");
		

				/// <summary>
				/// UnitTag representing velocity.kph
				/// </summary>
				public static readonly UnitTag Kph = new UnitTag("com.qualefen.unit.velocity.kph");
		

				/// <summary>
				/// UnitTag representing velocity.ips
				/// </summary>
				public static readonly UnitTag Ips = new UnitTag("com.qualefen.unit.velocity.ips");
		

				/// <summary>
				/// UnitTag representing velocity.mmps
				/// </summary>
				public static readonly UnitTag MMps = new UnitTag("com.qualefen.unit.velocity.mmps");
		

				/// <summary>
				/// UnitTag representing velocity.fpm
				/// </summary>
				public static readonly UnitTag Fpm = new UnitTag("com.qualefen.unit.velocity.fpm");
		

				/// <summary>
				/// UnitTag representing velocity.mach
				/// </summary>
				public static readonly UnitTag Mach = new UnitTag("com.qualefen.unit.velocity.mach");
		

				/// <summary>
				/// UnitTag representing velocity.knot
				/// </summary>
				public static readonly UnitTag Knot = new UnitTag("com.qualefen.unit.velocity.knot");
		#endregion

		#region DataType.Temperature
		
  

				/// <summary>
				/// UnitTag representing temperature.si
				/// </summary>
				public static readonly UnitTag TemperatureSI = new UnitTag("com.qualefen.unit.temperature.si");
		

				/// <summary>
				/// UnitTag representing temperature.kelvin
				/// </summary>
				public static readonly UnitTag Kelvin = new UnitTag("com.qualefen.unit.temperature.kelvin");
		

				/// <summary>
				/// UnitTag representing temperature.centigrade
				/// </summary>
				public static readonly UnitTag Centigrade = new UnitTag("com.qualefen.unit.temperature.centigrade");
		

				/// <summary>
				/// UnitTag representing temperature.fahrenheit
				/// </summary>
				public static readonly UnitTag Fahrenheit = new UnitTag("com.qualefen.unit.temperature.fahrenheit");
		#endregion

		#region DataType.RelativeTemperature
		
  

				/// <summary>
				/// UnitTag representing relativetemperature.si
				/// </summary>
				public static readonly UnitTag RelativeTemperatureSI = new UnitTag("com.qualefen.unit.relativetemperature.si");
		

				/// <summary>
				/// UnitTag representing relativetemperature.deltakelvin
				/// </summary>
				public static readonly UnitTag DeltaKelvin = new UnitTag("com.qualefen.unit.relativetemperature.deltakelvin");
		

				/// <summary>
				/// UnitTag representing relativetemperature.deltacentigrade
				/// </summary>
				public static readonly UnitTag DeltaCentigrade = new UnitTag("com.qualefen.unit.relativetemperature.deltacentigrade");
		

				/// <summary>
				/// UnitTag representing relativetemperature.deltafahrenheit
				/// </summary>
				public static readonly UnitTag DeltaFahrenheit = new UnitTag("com.qualefen.unit.relativetemperature.deltafahrenheit");
		#endregion

		#region DataType.Time
		
  

				/// <summary>
				/// UnitTag representing time.si
				/// </summary>
				public static readonly UnitTag TimeSI = new UnitTag("com.qualefen.unit.time.si");
		

				/// <summary>
				/// UnitTag representing time.second
				/// </summary>
				public static readonly UnitTag Second = new UnitTag("com.qualefen.unit.time.second");
		

				/// <summary>
				/// UnitTag representing time.minute
				/// </summary>
				public static readonly UnitTag Minute = new UnitTag("com.qualefen.unit.time.minute");
		

				/// <summary>
				/// UnitTag representing time.hour
				/// </summary>
				public static readonly UnitTag Hour = new UnitTag("com.qualefen.unit.time.hour");
		

				/// <summary>
				/// UnitTag representing time.microsecond
				/// </summary>
				public static readonly UnitTag Microsecond = new UnitTag("com.qualefen.unit.time.microsecond");
		

				/// <summary>
				/// UnitTag representing time.millisecond
				/// </summary>
				public static readonly UnitTag Millisecond = new UnitTag("com.qualefen.unit.time.millisecond");
		

				/// <summary>
				/// UnitTag representing time.nanosecond
				/// </summary>
				public static readonly UnitTag Nanosecond = new UnitTag("com.qualefen.unit.time.nanosecond");
		#endregion

		#region DataType.Angle
		
  

				/// <summary>
				/// UnitTag representing angle.si
				/// </summary>
				public static readonly UnitTag AngleSI = new UnitTag("com.qualefen.unit.angle.si");
		

				/// <summary>
				/// UnitTag representing angle.radian
				/// </summary>
				public static readonly UnitTag Radian = new UnitTag("com.qualefen.unit.angle.radian");
		

				/// <summary>
				/// UnitTag representing angle.degree
				/// </summary>
				public static readonly UnitTag Degree = new UnitTag("com.qualefen.unit.angle.degree");
		

				/// <summary>
				/// UnitTag representing angle.degreeatdc
				/// </summary>
				public static readonly UnitTag DegreeAtdc = new UnitTag("com.qualefen.unit.angle.degreeatdc");
		

				/// <summary>
				/// UnitTag representing angle.degreebtdc
				/// </summary>
				public static readonly UnitTag DegreeBtdc = new UnitTag("com.qualefen.unit.angle.degreebtdc");
		#endregion

		#region DataType.AngularVelocity
		
  

				/// <summary>
				/// UnitTag representing angularvelocity.si
				/// </summary>
				public static readonly UnitTag AngularVelocitySI = new UnitTag("com.qualefen.unit.angularvelocity.si");
		

				/// <summary>
				/// UnitTag representing angularvelocity.radianpersecond
				/// </summary>
				public static readonly UnitTag RadianPerSecond = new UnitTag("com.qualefen.unit.angularvelocity.radianpersecond");
		

				/// <summary>
				/// UnitTag representing angularvelocity.rpm
				/// </summary>
				public static readonly UnitTag Rpm = new UnitTag("com.qualefen.unit.angularvelocity.rpm");
		

				/// <summary>
				/// UnitTag representing angularvelocity.rps
				/// </summary>
				public static readonly UnitTag Rps = new UnitTag("com.qualefen.unit.angularvelocity.rps");
		

				/// <summary>
				/// UnitTag representing angularvelocity.degreespersecond
				/// </summary>
				public static readonly UnitTag DegreesPerSecond = new UnitTag("com.qualefen.unit.angularvelocity.degreespersecond");
		

				/// <summary>
				/// UnitTag representing angularvelocity.krpm
				/// </summary>
				public static readonly UnitTag Krpm = new UnitTag("com.qualefen.unit.angularvelocity.krpm");
		#endregion

		#region DataType.Pressure
		
  

				/// <summary>
				/// UnitTag representing pressure.si
				/// </summary>
				public static readonly UnitTag PressureSI = new UnitTag("com.qualefen.unit.pressure.si");
		

				/// <summary>
				/// UnitTag representing pressure.pascal
				/// </summary>
				public static readonly UnitTag Pascal = new UnitTag("com.qualefen.unit.pressure.pascal");
		

				/// <summary>
				/// UnitTag representing pressure.psi
				/// </summary>
				public static readonly UnitTag Psi = new UnitTag("com.qualefen.unit.pressure.psi");
		

				/// <summary>
				/// UnitTag representing pressure.inhg
				/// </summary>
				public static readonly UnitTag InHg = new UnitTag("com.qualefen.unit.pressure.inhg");
		

				/// <summary>
				/// UnitTag representing pressure.bar
				/// </summary>
				public static readonly UnitTag Bar = new UnitTag("com.qualefen.unit.pressure.bar");
		

				/// <summary>
				/// UnitTag representing pressure.millibar
				/// </summary>
				public static readonly UnitTag Millibar = new UnitTag("com.qualefen.unit.pressure.millibar");
		

				/// <summary>
				/// UnitTag representing pressure.kilopascal
				/// </summary>
				public static readonly UnitTag Kilopascal = new UnitTag("com.qualefen.unit.pressure.kilopascal");
		

				/// <summary>
				/// UnitTag representing pressure.inh2o
				/// </summary>
				public static readonly UnitTag InH2O = new UnitTag("com.qualefen.unit.pressure.inh2o");
		

				/// <summary>
				/// UnitTag representing pressure.megapascal
				/// </summary>
				public static readonly UnitTag MegaPascal = new UnitTag("com.qualefen.unit.pressure.megapascal");
		#endregion

		#region DataType.Acceleration
		
  

				/// <summary>
				/// UnitTag representing acceleration.si
				/// </summary>
				public static readonly UnitTag AccelerationSI = new UnitTag("com.qualefen.unit.acceleration.si");
		

				/// <summary>
				/// UnitTag representing acceleration.mps^2
				/// </summary>
				public static readonly UnitTag Mps_2 = new UnitTag("com.qualefen.unit.acceleration.mps_2");
		

				/// <summary>
				/// UnitTag representing acceleration.g
				/// </summary>
				public static readonly UnitTag G = new UnitTag("com.qualefen.unit.acceleration.g");
		

				/// <summary>
				/// UnitTag representing acceleration.fps^2
				/// </summary>
				public static readonly UnitTag Fps_2 = new UnitTag("com.qualefen.unit.acceleration.fps_2");
		

				/// <summary>
				/// UnitTag representing acceleration.mmps^2
				/// </summary>
				public static readonly UnitTag MMps_2 = new UnitTag("com.qualefen.unit.acceleration.mmps_2");
		#endregion

		#region DataType.Voltage
		
  

				/// <summary>
				/// UnitTag representing voltage.si
				/// </summary>
				public static readonly UnitTag VoltageSI = new UnitTag("com.qualefen.unit.voltage.si");
		

				/// <summary>
				/// UnitTag representing voltage.volt
				/// </summary>
				public static readonly UnitTag Volt = new UnitTag("com.qualefen.unit.voltage.volt");
		

				/// <summary>
				/// UnitTag representing voltage.millivolt
				/// </summary>
				public static readonly UnitTag Millivolt = new UnitTag("com.qualefen.unit.voltage.millivolt");
		

				/// <summary>
				/// UnitTag representing voltage.microvolt
				/// </summary>
				public static readonly UnitTag Microvolt = new UnitTag("com.qualefen.unit.voltage.microvolt");
		

				/// <summary>
				/// UnitTag representing voltage.kilovolt
				/// </summary>
				public static readonly UnitTag Kilovolt = new UnitTag("com.qualefen.unit.voltage.kilovolt");
		#endregion

		#region DataType.Electrical
		
  

				/// <summary>
				/// UnitTag representing current.si
				/// </summary>
				public static readonly UnitTag CurrentSI = new UnitTag("com.qualefen.unit.current.si");
		

				/// <summary>
				/// UnitTag representing current.amp
				/// </summary>
				public static readonly UnitTag Amp = new UnitTag("com.qualefen.unit.current.amp");
		

				/// <summary>
				/// UnitTag representing current.milliamp
				/// </summary>
				public static readonly UnitTag Milliamp = new UnitTag("com.qualefen.unit.current.milliamp");
		

				/// <summary>
				/// UnitTag representing current.microamp
				/// </summary>
				public static readonly UnitTag Microamp = new UnitTag("com.qualefen.unit.current.microamp");
		#endregion

		#region DataType.Mass
		
  

				/// <summary>
				/// UnitTag representing mass.si
				/// </summary>
				public static readonly UnitTag MassSI = new UnitTag("com.qualefen.unit.mass.si");
		

				/// <summary>
				/// UnitTag representing mass.kilogram
				/// </summary>
				public static readonly UnitTag Kilogram = new UnitTag("com.qualefen.unit.mass.kilogram");
		

				/// <summary>
				/// UnitTag representing mass.milligram
				/// </summary>
				public static readonly UnitTag Milligram = new UnitTag("com.qualefen.unit.mass.milligram");
		

				/// <summary>
				/// UnitTag representing mass.pound
				/// </summary>
				public static readonly UnitTag Pound = new UnitTag("com.qualefen.unit.mass.pound");
		

				/// <summary>
				/// UnitTag representing mass.gram
				/// </summary>
				public static readonly UnitTag Gram = new UnitTag("com.qualefen.unit.mass.gram");
		

				/// <summary>
				/// UnitTag representing mass.tonne
				/// </summary>
				public static readonly UnitTag Tonne = new UnitTag("com.qualefen.unit.mass.tonne");
		

				/// <summary>
				/// UnitTag representing mass.ton
				/// </summary>
				public static readonly UnitTag Ton = new UnitTag("com.qualefen.unit.mass.ton");
		

				/// <summary>
				/// UnitTag representing mass.uston
				/// </summary>
				public static readonly UnitTag USTon = new UnitTag("com.qualefen.unit.mass.uston");
		#endregion

		#region DataType.Force
		
  

				/// <summary>
				/// UnitTag representing force.si
				/// </summary>
				public static readonly UnitTag ForceSI = new UnitTag("com.qualefen.unit.force.si");
		

				/// <summary>
				/// UnitTag representing force.newton
				/// </summary>
				public static readonly UnitTag Newton = new UnitTag("com.qualefen.unit.force.newton");
		

				/// <summary>
				/// UnitTag representing force.kilogramforce
				/// </summary>
				public static readonly UnitTag KilogramForce = new UnitTag("com.qualefen.unit.force.kilogramforce");
		

				/// <summary>
				/// UnitTag representing force.poundforce
				/// </summary>
				public static readonly UnitTag PoundForce = new UnitTag("com.qualefen.unit.force.poundforce");
		

				/// <summary>
				/// UnitTag representing force.tonneforce
				/// </summary>
				public static readonly UnitTag TonneForce = new UnitTag("com.qualefen.unit.force.tonneforce");
		

				/// <summary>
				/// UnitTag representing force.tonforce
				/// </summary>
				public static readonly UnitTag TonForce = new UnitTag("com.qualefen.unit.force.tonforce");
		

				/// <summary>
				/// UnitTag representing force.ustonforce
				/// </summary>
				public static readonly UnitTag USTonForce = new UnitTag("com.qualefen.unit.force.ustonforce");
		#endregion

		#region DataType.Torque
		
  

				/// <summary>
				/// UnitTag representing torque.si
				/// </summary>
				public static readonly UnitTag TorqueSI = new UnitTag("com.qualefen.unit.torque.si");
		

				/// <summary>
				/// UnitTag representing torque.newtonmetre
				/// </summary>
				public static readonly UnitTag NewtonMetre = new UnitTag("com.qualefen.unit.torque.newtonmetre");
		

				/// <summary>
				/// UnitTag representing torque.kilogramforcemetre
				/// </summary>
				public static readonly UnitTag KilogramForceMetre = new UnitTag("com.qualefen.unit.torque.kilogramforcemetre");
		

				/// <summary>
				/// UnitTag representing torque.poundalfoot
				/// </summary>
				public static readonly UnitTag PoundalFoot = new UnitTag("com.qualefen.unit.torque.poundalfoot");
		

				/// <summary>
				/// UnitTag representing torque.poundforcefoot
				/// </summary>
				public static readonly UnitTag PoundForceFoot = new UnitTag("com.qualefen.unit.torque.poundforcefoot");
		#endregion

		#region DataType.Proportion
		
  

				/// <summary>
				/// UnitTag representing proportion.si
				/// </summary>
				public static readonly UnitTag ProportionSI = new UnitTag("com.qualefen.unit.proportion.si");
		

				/// <summary>
				/// UnitTag representing proportion.partsperone
				/// </summary>
				public static readonly UnitTag PartsPerOne = new UnitTag("com.qualefen.unit.proportion.partsperone");
		

				/// <summary>
				/// UnitTag representing proportion.percent
				/// </summary>
				public static readonly UnitTag Percent = new UnitTag("com.qualefen.unit.proportion.percent");
		

				/// <summary>
				/// UnitTag representing proportion.partspermillion
				/// </summary>
				public static readonly UnitTag PartsPerMillion = new UnitTag("com.qualefen.unit.proportion.partspermillion");
		#endregion

		#region DataType.FuelConsumption
		
  

				/// <summary>
				/// UnitTag representing fuelconsumption.si
				/// </summary>
				public static readonly UnitTag FuelConsumptionSI = new UnitTag("com.qualefen.unit.fuelconsumption.si");
		

				/// <summary>
				/// UnitTag representing fuelconsumption.metrepercubicmetre
				/// </summary>
				public static readonly UnitTag MetrePerCubicMetre = new UnitTag("com.qualefen.unit.fuelconsumption.metrepercubicmetre");
		

				/// <summary>
				/// UnitTag representing fuelconsumption.usmpg
				/// </summary>
				public static readonly UnitTag USMpg = new UnitTag("com.qualefen.unit.fuelconsumption.usmpg");
		

				/// <summary>
				/// UnitTag representing fuelconsumption.kilometreperlitre
				/// </summary>
				public static readonly UnitTag KilometrePerLitre = new UnitTag("com.qualefen.unit.fuelconsumption.kilometreperlitre");
		

				/// <summary>
				/// UnitTag representing fuelconsumption.mpg
				/// </summary>
				public static readonly UnitTag Mpg = new UnitTag("com.qualefen.unit.fuelconsumption.mpg");
		#endregion

		#region DataType.Power
		
  

				/// <summary>
				/// UnitTag representing power.si
				/// </summary>
				public static readonly UnitTag PowerSI = new UnitTag("com.qualefen.unit.power.si");
		

				/// <summary>
				/// UnitTag representing power.watt
				/// </summary>
				public static readonly UnitTag Watt = new UnitTag("com.qualefen.unit.power.watt");
		

				/// <summary>
				/// UnitTag representing power.kilowatt
				/// </summary>
				public static readonly UnitTag Kilowatt = new UnitTag("com.qualefen.unit.power.kilowatt");
		

				/// <summary>
				/// UnitTag representing power.horsepower
				/// </summary>
				public static readonly UnitTag Horsepower = new UnitTag("com.qualefen.unit.power.horsepower");
		

				/// <summary>
				/// UnitTag representing power.footpoundalpersecond
				/// </summary>
				public static readonly UnitTag FootPoundalPerSecond = new UnitTag("com.qualefen.unit.power.footpoundalpersecond");
		

				/// <summary>
				/// UnitTag representing power.caloriepersecond
				/// </summary>
				public static readonly UnitTag CaloriePerSecond = new UnitTag("com.qualefen.unit.power.caloriepersecond");
		

				/// <summary>
				/// UnitTag representing power.kilocaloriepersecond
				/// </summary>
				public static readonly UnitTag KilocaloriePerSecond = new UnitTag("com.qualefen.unit.power.kilocaloriepersecond");
		#endregion

		#region DataType.Energy
		
  

				/// <summary>
				/// UnitTag representing energy.si
				/// </summary>
				public static readonly UnitTag EnergySI = new UnitTag("com.qualefen.unit.energy.si");
		

				/// <summary>
				/// UnitTag representing energy.joule
				/// </summary>
				public static readonly UnitTag Joule = new UnitTag("com.qualefen.unit.energy.joule");
		

				/// <summary>
				/// UnitTag representing energy.kilowatthour
				/// </summary>
				public static readonly UnitTag KilowattHour = new UnitTag("com.qualefen.unit.energy.kilowatthour");
		

				/// <summary>
				/// UnitTag representing energy.footpoundal
				/// </summary>
				public static readonly UnitTag FootPoundal = new UnitTag("com.qualefen.unit.energy.footpoundal");
		

				/// <summary>
				/// UnitTag representing energy.calorie
				/// </summary>
				public static readonly UnitTag Calorie = new UnitTag("com.qualefen.unit.energy.calorie");
		

				/// <summary>
				/// UnitTag representing energy.kilocalorie
				/// </summary>
				public static readonly UnitTag Kilocalorie = new UnitTag("com.qualefen.unit.energy.kilocalorie");
		#endregion

		#region DataType.UnixTime
		
  

				/// <summary>
				/// UnitTag representing unixtime.si
				/// </summary>
				public static readonly UnitTag UnixTimeSI = new UnitTag("com.qualefen.unit.unixtime.si");
		

				/// <summary>
				/// UnitTag representing unixtime.unixseconds
				/// </summary>
				public static readonly UnitTag UnixSeconds = new UnitTag("com.qualefen.unit.unixtime.unixseconds");
		#endregion

		#region DataType.Resistance
		
  

				/// <summary>
				/// UnitTag representing resistance.si
				/// </summary>
				public static readonly UnitTag ResistanceSI = new UnitTag("com.qualefen.unit.resistance.si");
		

				/// <summary>
				/// UnitTag representing resistance.ohm
				/// </summary>
				public static readonly UnitTag Ohm = new UnitTag("com.qualefen.unit.resistance.ohm");
		

				/// <summary>
				/// UnitTag representing resistance.megaohm
				/// </summary>
				public static readonly UnitTag MegaOhm = new UnitTag("com.qualefen.unit.resistance.megaohm");
		

				/// <summary>
				/// UnitTag representing resistance.kiloohm
				/// </summary>
				public static readonly UnitTag KiloOhm = new UnitTag("com.qualefen.unit.resistance.kiloohm");
		

				/// <summary>
				/// UnitTag representing resistance.milliohm
				/// </summary>
				public static readonly UnitTag Milliohm = new UnitTag("com.qualefen.unit.resistance.milliohm");
		#endregion

		#region DataType.Frequency
		
  

				/// <summary>
				/// UnitTag representing frequency.si
				/// </summary>
				public static readonly UnitTag FrequencySI = new UnitTag("com.qualefen.unit.frequency.si");
		

				/// <summary>
				/// UnitTag representing frequency.hertz
				/// </summary>
				public static readonly UnitTag Hertz = new UnitTag("com.qualefen.unit.frequency.hertz");
		

				/// <summary>
				/// UnitTag representing frequency.megahertz
				/// </summary>
				public static readonly UnitTag Megahertz = new UnitTag("com.qualefen.unit.frequency.megahertz");
		

				/// <summary>
				/// UnitTag representing frequency.kilohertz
				/// </summary>
				public static readonly UnitTag Kilohertz = new UnitTag("com.qualefen.unit.frequency.kilohertz");
		#endregion

		#region DataType.AngularAcceleration
		
  

				/// <summary>
				/// UnitTag representing angularacceleration.si
				/// </summary>
				public static readonly UnitTag AngularAccelerationSI = new UnitTag("com.qualefen.unit.angularacceleration.si");
		

				/// <summary>
				/// UnitTag representing angularacceleration.radianps^2
				/// </summary>
				public static readonly UnitTag Radianps_2 = new UnitTag("com.qualefen.unit.angularacceleration.radianps_2");
		

				/// <summary>
				/// UnitTag representing angularacceleration.degreeps^2
				/// </summary>
				public static readonly UnitTag Degreeps_2 = new UnitTag("com.qualefen.unit.angularacceleration.degreeps_2");
		#endregion
	}
}
