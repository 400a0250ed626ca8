/*
 * Try-pattern lookup from a string key to a QuantityTag, returning false when the key has no
 * mapping.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.Mp4.v4.Outings;

public interface IOutingPropertyToQuantityTagMapper
{
    bool TryGetQuantityTag(string key, out QuantityTag quantityTag);
}
