/*
 * Marks a Unit enum field with its gain and offset to SI, its quantity and SI flag; UnitsDatabase
 * fills UnitName and Unit at registration.
 */
using System;
using Qualefen.Data;

namespace Qualefen
{
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public sealed class UnitAttribute : Attribute
	{
		public UnitAttribute(double offset, double gain, bool isSI, Quantity quantity)
		{
			this.Offset = offset;
			this.Gain = gain;
			this.IsSI = isSI;
			this.Quantity = quantity;
		}

		public string? UnitName { get; set; }

		public Unit Unit { get; set; }

		public bool IsSI { get; }

		public Quantity Quantity { get; }

		public double Gain { get; }

		public double Offset { get; }
	}
}
