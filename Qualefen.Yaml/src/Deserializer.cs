/*
 * Parses YAML text from a reader into an object of the requested type, using one YamlDotNet
 * deserializer built in the constructor.
 */
using System;
using System.IO;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Qualefen.Yaml;

public class Deserializer : IDeserializer
{
    private readonly global::YamlDotNet.Serialization.IDeserializer m_deserializer;

    public Deserializer()
    {
        // YAML keys must use the PascalCase form of property names to bind to them.
        m_deserializer = new DeserializerBuilder()
            .WithNamingConvention(PascalCaseNamingConvention.Instance)
            .Build();
    }

    public T Deserialize<T>(TextReader input)
    {
        if (input == null)
        {
            throw new ArgumentNullException(nameof(input));
        }

        return m_deserializer.Deserialize<T>(input);
    }
}
