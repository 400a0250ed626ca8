/*
 * Parses text into an object according to a DataType.
 */
namespace Qualefen.Data
{
    public interface IValueParser
    {
        object TryParse(DataType dataType, string originalValue);
        object TryParseOrDefault(DataType dataType, string originalValue);
    }
}
