// Stand-in for Microsoft.AppCenter.AppCenter (package not served; the service it reported to is
// retired). Only the members GalriRa.Apps' AppCenterWrapper calls; there is no server to start or
// enable, so both do nothing.
namespace Microsoft.AppCenter;

public static class AppCenter
{
    public static void Start(string appSecret, params Type[] services)
    {
    }

    public static Task SetEnabledAsync(bool enabled) => Task.CompletedTask;
}
