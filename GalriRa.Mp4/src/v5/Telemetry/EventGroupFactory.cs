/*
 * Delegate that creates an event group from a ushort id and a tag.
 */
namespace GalriRa.Mp4.v5.Telemetry;

public delegate IEventGroup EventGroupFactory(
    ushort id,
    string tag
    );
