/*
 * Turns an object into YAML text through a YamlDotNet serializer that is built once in the
 * constructor and reused.
 */
using System;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Qualefen.Yaml
{
    public class Serializer : ISerializer
    {
        private readonly global::YamlDotNet.Serialization.ISerializer m_externalSerializer;

        public Serializer()
        {
            // Property names are written as PascalCase keys, the same convention the deserializer
            // reads.
            m_externalSerializer = new SerializerBuilder()
                .WithNamingConvention(PascalCaseNamingConvention.Instance)
                .Build();
        }

        public string Serialize(object obj)
        {
            // Null is refused rather than serialized.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            return m_externalSerializer.Serialize(obj);
        }
    }
}
