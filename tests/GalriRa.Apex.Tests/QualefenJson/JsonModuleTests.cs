/*
 * Round-trips a plain Lap object through the serializer that the JSON module registers. Note is
 * left null, and the serialized text must omit that property entirely.
 */
using Autofac;
using Qualefen.Json;

namespace GalriRa.Apex.Tests.QualefenJson;

public class JsonModuleTests
{
    public class Lap
    {
        public string Name { get; set; }
        public double Seconds { get; set; }
        public string Note { get; set; }
    }

    [Fact]
    public void RoundTripsThroughModuleAndDropsNulls()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<QualefenJsonModule>();
        using var container = builder.Build();
        var serializer = container.Resolve<IJsonSerializer>();

        string json = serializer.Serialize(new Lap { Name = "Lap 1", Seconds = 92.5 });
        var lap = serializer.Deserialize<Lap>(json);

        Assert.DoesNotContain("Note", json);
        Assert.Equal(("Lap 1", 92.5), (lap.Name, lap.Seconds));
        // Whitespace input throws ArgumentException rather than yielding null.
        Assert.Throws<ArgumentException>(() => serializer.Deserialize<Lap>(" "));
    }
}
