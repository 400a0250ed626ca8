/*
 * Associates display properties with unit tags through Register, and GetDisplayProperties looks
 * them up by tag.
 */
using GalriRa.Tags.Schema;

namespace Qualefen.Data.Repositories {

	public interface IUnitDisplayPropertiesRepository {
		IUnitDisplayProperties GetDisplayProperties( UnitTag unitTag );
		void Register( UnitTag unitTag, IUnitDisplayProperties unitDisplayProperties );
	}
}
