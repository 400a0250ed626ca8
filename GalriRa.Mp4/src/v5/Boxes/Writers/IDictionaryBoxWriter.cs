using GalriRa.DataAccess.Mp4.Boxes.Writers;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Writes a box of id/value entries.
/// </summary>
public interface IDictionaryBoxWriter<TKey, TValue, TDictionaryBox> : IBoxWriter<TDictionaryBox>
    where TDictionaryBox : DictionaryBox<TKey, TValue>
{
}
