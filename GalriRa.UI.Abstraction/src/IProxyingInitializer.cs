/*
 * Initializer with OnInitialize and OnUninitialize hooks added to the IInitializer contract.
 */
using Qualefen.Initialization;

namespace GalriRa.UI
{
    public interface IProxyingInitializer
        : IInitializer
    {
        void OnInitialize();

        void OnUninitialize();
    }
}
