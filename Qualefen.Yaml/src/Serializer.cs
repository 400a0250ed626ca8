/*
 * Converts an object to a YAML string through one YamlDotNet serializer created at construction.
 */
using System;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Qualefen.Yaml;

public class Serializer : ISerializer
{
    private readonly global::YamlDotNet.Serialization.ISerializer m_externalSerializer;

    public Serializer()
    {
        m_externalSerializer = new SerializerBuilder()
            .WithNamingConvention(PascalCaseNamingConvention.Instance)
            .Build();
    }

    /// <summary>
    /// Throws ArgumentNullException for null; otherwise keys use the PascalCase naming set in the
    /// constructor.
    /// </summary>
    public string Serialize(object obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(nameof(obj));
        }

        return m_externalSerializer.Serialize(obj);
    }
}
