/*
 * Autofac module that maps both YAML interfaces to their implementations as container-wide
 * singletons, created on first resolve.
 */
using Autofac;

namespace Qualefen.Yaml;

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
