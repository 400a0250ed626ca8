/*
 * Checks that the serializer and deserializer registered by the YAML module write a Vehicle and
 * read it back, and that the keys are written in the properties' own case.
 */
using System.IO;
using Autofac;
using Qualefen.Yaml;

namespace GalriRa.Apex.Tests.QualefenYaml;

public class YamlModuleTests
{
    public class Vehicle
    {
        public string Make { get; set; }
        public int Gears { get; set; }
    }

    [Fact]
    public void RoundTripsThroughModuleWithPascalCaseKeys()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenYamlModule>();
        using var container = builder.Build();

        string yaml = container.Resolve<ISerializer>().Serialize(new Vehicle { Make = "Osprey", Gears = 6 });
        var vehicle = container.Resolve<IDeserializer>().Deserialize<Vehicle>(new StringReader(yaml));

        // The key keeps the property's exact casing, so the text "Make: Osprey" is present.
        Assert.Contains("Make: Osprey", yaml);
        Assert.Equal(("Osprey", 6), (vehicle.Make, vehicle.Gears));
    }
}
