/*
 * Contract for turning YAML read from a text reader into a typed value.
 */
using System.IO;

namespace Qualefen.Yaml
{
    public interface IDeserializer
    {
        T Deserialize<T>(TextReader input);
    }
}
