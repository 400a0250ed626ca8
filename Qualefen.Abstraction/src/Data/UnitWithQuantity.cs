/*
 * Factory delegate that pairs a unit with a quantity; its Obsolete attribute points callers to
 * database tags.
 */
using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data {

	[Obsolete( "Use database tags instead." )]
	public delegate IUnitWithQuantity UnitWithQuantityFactory( Unit unit, Quantity quantity );

}
