/*
 * Creates CommunityToolkit toasts from a message, a duration and a text size.
 */
using CommunityToolkit.Maui.Core;

namespace GalriRa.Apex.Core.Services;

public interface IToastService
{
    IToast Make(string message, ToastDuration duration, double textSize);
}
