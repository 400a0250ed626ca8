/*
 * Reads YAML from a text reader into a typed object by handing the reader to a YamlDotNet
 * deserializer that is built once per instance and reused for every call.
 */
using System;
using System.IO;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Qualefen.Yaml
{
    public class Deserializer : IDeserializer
    {
        private readonly global::YamlDotNet.Serialization.IDeserializer m_deserializer;

        public Deserializer()
        {
            m_deserializer = new DeserializerBuilder()
                .WithNamingConvention(PascalCaseNamingConvention.Instance)
                .Build();
        }

        public T Deserialize<T>(TextReader input)
        {
            // A null reader is rejected here with ArgumentNullException and never reaches
            // YamlDotNet.
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            return m_deserializer.Deserialize<T>(input);
        }
    }
}
