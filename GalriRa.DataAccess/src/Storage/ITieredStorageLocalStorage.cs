/*
 * Extends ILocalStorage with the tiered store and a tier change.
 */
namespace GalriRa.DataAccess.Storage
{
    public interface ITieredStorageLocalStorage : ILocalStorage
    {
        ITieredLocalStorage Tiered { get; }

        bool ChangeTier(string fileName, StorageTier tier);
    }
}
