using System;

namespace Qualefen.Threading
{
    /// <summary>
    /// Dispose to release what was acquired.
    /// </summary>
    public interface IReleaser : IDisposable
    {
    }
}
