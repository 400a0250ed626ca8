/*
 * Turns a MAUI window's ability to close off and back on.
 */
using Microsoft.Maui;

namespace GalriRa.Apex.Core.Services
{
    public interface IWindowingService
    {
        void DisableClose(IWindow window);

        void EnableClose(IWindow window);
    }
}
