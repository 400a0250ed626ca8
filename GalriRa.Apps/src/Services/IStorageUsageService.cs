/*
 * Reports storage usage, capacity, quota and allocatable sizes for the device and for the app's
 * data and cache, all as long byte counts.
 */
namespace GalriRa.Apps.Services
{
    public interface IStorageUsageService
    {
        long PrimaryStorageUsedBytes { get; }
        long PrimaryStorageCapacityBytes { get; }
        long AppDataUsageBytes { get; }
        long AppCacheUsageBytes { get; }              
        long AppCacheQuotaBytes { get; }
        long AppDataQuotaBytes { get; }
        long AppDataAllocatableBytes { get; }
        long AppCacheAllocatableBytes { get; }
    }
}
