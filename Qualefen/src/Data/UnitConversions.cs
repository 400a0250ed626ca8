using System;
using System.Diagnostics.CodeAnalysis;

namespace Qualefen.Data
{
	/// <summary>
	/// This class defines values used to convert between various units. To use them,
	/// write the value you are converting from multiplied by the conversion factor, e.g.,
	/// radians = degrees * UnitConversions.Degree
	/// </summary>
	public static class UnitConversions
	{
		/// <summary>A degree is an <see href="http://en.wikipedia.org/wiki/Angle">angle</see> that is <see href="http://en.wikipedia.org/wiki/Turn_%28geometry%29#Subdivisions">1/360th of a turn</see>.</summary>
		public const double Degree = System.Math.PI / 180;

		/// <summary>A mile per hour is a measure of combined <see href="http://en.wikipedia.org/wiki/Distance">distance covered</see> per unit of <see href="http://en.wikipedia.org/wiki/Time">time</see>. <seealso href="http://en.wikipedia.org/wiki/Miles_per_hour">Miles-per-hour speed measurement</seealso></summary>
		public const double MilesPerHour = InternalUnitConversions.Length.Mile / InternalUnitConversions.Time.Hour;
	}
}
