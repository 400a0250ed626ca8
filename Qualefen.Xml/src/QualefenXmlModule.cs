/*
 * Registers the reader and writer factories with Autofac as single instances, so every resolve of
 * either interface returns one shared factory.
 */
using Autofac;

namespace Qualefen.Xml
{
    public class QualefenXmlModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<XmlReaderFactory>().As<IXmlReaderFactory>().SingleInstance();
            builder.RegisterType<XmlWriterFactory>().As<IXmlWriterFactory>().SingleInstance();
        }
    }
}
