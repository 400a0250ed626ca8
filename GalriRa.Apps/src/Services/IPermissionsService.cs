/*
 * Checks or requests a platform permission asynchronously, returning its status.
 */
using System.Threading.Tasks;

namespace GalriRa.Apps.Services
{
    public interface IPermissionsService
    {
        Task<PermissionStatus> CheckPermissionAsync(PermissionType permission);

        Task<PermissionStatus> RequestPermissionAsync(PermissionType permission);
    }
}
