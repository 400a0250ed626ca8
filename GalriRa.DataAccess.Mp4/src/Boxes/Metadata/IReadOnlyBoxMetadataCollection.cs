/*
 * Ordered, read-only list of box metadata. It offers lookups by four-character code, including a
 * found-flag lookup, first-match lookups and a lookup of several codes at once.
 */
using System.Collections;
using System.Collections.Generic;

namespace GalriRa.DataAccess.Mp4.Boxes.Metadata
{
	public interface IReadOnlyBoxMetadataCollection : IReadOnlyList<BoxMetadata>
	{
		(bool found, IReadOnlyList<BoxMetadata> boxes) TryGet(string fourCC);

		BoxMetadata GetFirstOrDefault(string fourCC);

		IEnumerable<BoxMetadata> GetRecursiveBoxes(string fourCC);
		BoxMetadata GetRecursiveFirstOrDefault(string fourCC);
		IReadOnlyDictionary<string, BoxMetadata> GetRecursiveFirstsOrDefaults(params string[] fourCCs);
	}
}
