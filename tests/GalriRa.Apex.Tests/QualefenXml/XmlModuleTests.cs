/*
 * Writes one element with an attribute and two child elements through the XML module's writer
 * factory, then reads it back with the reader factory and its typed helpers.
 */
using System.IO;
using System.Xml;
using Autofac;
using Qualefen.Xml;

namespace GalriRa.Apex.Tests.QualefenXml;

public class XmlModuleTests
{
    [Fact]
    public async Task RoundTripsThroughModule()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenXmlModule>();
        using var container = builder.Build();
        using var stream = new MemoryStream();

        // Async must be set in the settings, because XmlWriter's async methods throw otherwise.
        using (var writer = container.Resolve<IXmlWriterFactory>().Create(stream, new XmlWriterSettings { Async = true }))
        {
            await writer.WriteStartElementAsync("trkpt");
            await writer.WriteAttributeAsStringAsync("lat", "51.5");
            await writer.WriteElementAsync("ele", 12);
            await writer.WriteElementAsync("name", "start");
            await writer.WriteEndElementAsync();
        }

        // Rewound so the reader starts at the first byte.
        stream.Position = 0;
        using var reader = container.Resolve<IXmlReaderFactory>().Create(stream);
        Assert.True(reader.Read() && reader.IsStartElement());
        Assert.True(reader.TryGetAttributeAsDouble("lat", out double lat));
        Assert.False(reader.TryGetAttributeAsDouble("lon", out _));
        // Moves from trkpt to its first child, ele.
        reader.Read();
        Assert.True(reader.TryReadContent(out int ele));
        // After reading 12 the reader sits on name, whose text is not an int, so this read fails
        // and leaves the reader on name.
        Assert.False(reader.TryReadContent(out int _));
        Assert.Equal((51.5, 12, "name"), (lat, ele, reader.Name));
    }
}
