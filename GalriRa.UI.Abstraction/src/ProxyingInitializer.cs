using System;

namespace GalriRa.UI
{
    /// <summary>
    /// Raises Initialize and Uninitialize when a page passes its own initialization on through
    /// OnInitialize and OnUninitialize.
    /// </summary>
    public class ProxyingInitializer : IProxyingInitializer
    {
        public event EventHandler Initialize;

        public event EventHandler Uninitialize;

        public void OnInitialize() => Initialize?.Invoke(this, EventArgs.Empty);

        public void OnUninitialize() => Uninitialize?.Invoke(this, EventArgs.Empty);
    }
}
