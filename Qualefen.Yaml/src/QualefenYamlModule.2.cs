/*
 * Registers the YAML serializer and deserializer with Autofac, so each container hands out one
 * shared instance of each behind its interface.
 */
using Autofac;

namespace Qualefen.Yaml
{
    public class QualefenYamlModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder
                .RegisterType<Deserializer>()
                .As<IDeserializer>()
                .SingleInstance();

            builder
                .RegisterType<Serializer>()
                .As<ISerializer>()
                .SingleInstance();
        }
    }
}
