/*
 * Reports whether a permission may still be requested: false for Denied, Restricted or Granted,
 * true for any other status.
 */
namespace GalriRa.Apps.Services
{
    public static class PermissionStatusExtensions
    {
        public static bool CanRequest(this PermissionStatus status) =>
            status switch
            {
                PermissionStatus.Denied => false,
                PermissionStatus.Restricted => false,
                PermissionStatus.Granted => false,
                _ => true
            };
    }
}
