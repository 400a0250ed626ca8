/*
 * Holds a single static read-only nullable UnitTag field named Si.
 */
namespace GalriRa.Tags.Schema
{
	public static class PseudoUnitTags
	{
		public static readonly UnitTag? Si;
	}
}
