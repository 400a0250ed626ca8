/*
 * Creates a Community Toolkit toast and first records a Sentry breadcrumb with the ui type and
 * toast category, holding the message text. The toast is only built here, and showing it is left
 * to the caller.
 */
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using GalriRa.Apps.Services;
using Sentry;

namespace GalriRa.Apex.Core.Services
{
    public class ToastService(IHub sentryHub) :
        IToastService
    {
        public IToast Make(string message, ToastDuration duration, double textSize)
        {
            sentryHub.AddBreadcrumb(
                "Toast shown",
                category: "toast",
                type: "ui",
                data: new Dictionary<string, string>
                {
                    { "message", message }
                });
            return Toast.Make(message, duration, textSize);
        }
    }
}
