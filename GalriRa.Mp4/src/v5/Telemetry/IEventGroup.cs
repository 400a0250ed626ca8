/*
 * An event group identified by a ushort id and a string tag.
 */
namespace GalriRa.Mp4.v5.Telemetry;

public interface IEventGroup
{
    ushort Id { get; }

    string Tag { get; }
}
