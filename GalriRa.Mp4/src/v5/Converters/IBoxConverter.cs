/*
 * Generic conversion from box to document; TBox is contravariant and TDocument is covariant.
 */
namespace GalriRa.Mp4.v5.Converters;

public interface IBoxConverter<in TBox, out TDocument>
{
    TDocument Convert(TBox box);
}
