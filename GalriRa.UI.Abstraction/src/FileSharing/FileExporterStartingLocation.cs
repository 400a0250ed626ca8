/*
 * Where an export starts: unspecified or a removable SD card.
 */
namespace GalriRa.UI.FileSharing
{
    public enum FileExporterStartingLocation
    {
        Unspecified = 0,
        RemovableSdCard = 1
    }
}
