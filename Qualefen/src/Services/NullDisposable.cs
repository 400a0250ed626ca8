/*
 * A shared IDisposable whose Dispose does nothing, reused through Instance.
 */
namespace Qualefen.Services;

using System;

public sealed class NullDisposable : IDisposable
{
    public static NullDisposable Instance { get; } = new NullDisposable();

    public void Dispose() {}
}
