/*
 * Delegate that builds a unit definition from a tag, with gain defaulting to 1 and offset to 0.
 */
using GalriRa.Tags.Schema;

namespace Qualefen.Data {
	public delegate IUnitDefinition UnitDefinitionFactory( UnitTag unitTag, double siGain = 1d, double siOffset = 0d );
}
