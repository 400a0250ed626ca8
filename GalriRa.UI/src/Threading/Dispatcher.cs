/*
 * Implements IDispatcher by forwarding each call to MAUI's MainThread, so the work passed in runs
 * on the UI thread. The class keeps no state of its own.
 */
using Qualefen.Threading;
using Microsoft.Maui.ApplicationModel;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace GalriRa.UI.Threading;

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class Dispatcher : IDispatcher
{
    /// <inheritdoc />
    public void Invoke(Action work)
    {
        MainThread.BeginInvokeOnMainThread(work);
    }

    /// <inheritdoc />
    public void CallOrInvoke([NotNull] Action work)
    {
        // Runs the work synchronously on the caller when already on the main thread; otherwise it
        // is posted and this returns without waiting.
        if (MainThread.IsMainThread)
            work.Invoke();
        else
            Invoke(work);
    }

    /// <inheritdoc />
    public Task InvokeAsync(Action work)
    {
        // The returned task completes after the work has run on the main thread, so callers can
        // await it.
        return MainThread.InvokeOnMainThreadAsync(work);
    }

    /// <inheritdoc />
    public Task<T> InvokeAsync<T>(Func<T> work)
    {
        return MainThread.InvokeOnMainThreadAsync(work);
    }

    /// <inheritdoc />
    public Task InvokeAsync(Func<Task> work)
    {
        return MainThread.InvokeOnMainThreadAsync(work);
    }

    /// <inheritdoc />
    public Task<T> InvokeAsync<T>(Func<Task<T>> work)
    {
        return MainThread.InvokeOnMainThreadAsync(work);
    }
}
