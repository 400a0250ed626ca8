/*
 * Two tiers; Persistent is zero, so it is the enum default.
 */
namespace GalriRa.DataAccess.Storage
{
    public enum StorageTier
    {
        Persistent = 0,
        Cache = 1
    }
}
