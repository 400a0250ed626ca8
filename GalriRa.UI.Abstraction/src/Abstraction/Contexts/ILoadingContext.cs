using System;

namespace GalriRa.UI.Abstraction.Contexts
{
    /// <summary>
    /// Disposing the context ends the loading display.
    /// </summary>
    public interface ILoadingContext
        : IDisposable
    {
    }
}
