/*
 * Delegate that builds unit display properties from an abbreviation key and a description key.
 */
namespace Qualefen.Data {
	public delegate IUnitDisplayProperties UnitDisplayPropertiesFactory( string abbreviationKey, string descriptionKey );

}
