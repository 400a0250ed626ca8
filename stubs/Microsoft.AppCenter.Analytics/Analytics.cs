// Stand-in for Microsoft.AppCenter.Analytics.Analytics (package not served; the service it
// reported to is retired). Only TrackEvent, which AppCenterWrapper calls: there is no server, so
// the event is dropped.
namespace Microsoft.AppCenter.Analytics;

public static class Analytics
{
    public static void TrackEvent(string name, IDictionary<string, string> properties = null)
    {
    }
}
