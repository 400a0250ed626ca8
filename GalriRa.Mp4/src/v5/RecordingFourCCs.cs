/*
 * Four-character type codes for the GalriRa track, its container and the six format boxes. Each
 * code is exactly four characters, the width of an MP4 box type.
 */
namespace GalriRa.Mp4.v5;

public static class RecordingFourCCs
{
    public const string GalriRaTrack = "adrv";

    public const string GalriRaContainer = "adco";

    public const string GalriRaVersionInformation = "advi";

    public const string OutingProperties = "adop";

    public const string UnitsDatabase = "adud";

    public const string ChannelRates = "adcr";

    public const string ChannelProperties = "adcp";

    public const string EventGroups = "adeg";
}
