using System;
using GalriRa.UI.Abstraction.Contexts;
using Qualefen.Threading;
using Qualefen.Extensions;

namespace GalriRa.UI.Contexts;

/// <remarks>
/// Initializes a new instance of the <see cref="LoadingContext"/> class.
/// </remarks>
public class LoadingContext(IShowable showable, IDispatcher dispatcher) : ILoadingContext
{
    #region Fields

    private bool m_isDisposed;
    /// <summary>
    /// Both dependencies are required; null fails at construction rather than at dispose.
    /// </summary>
    private readonly IShowable m_showable = showable.ThrowIfNull();
    private readonly IDispatcher m_dispatcher = dispatcher.ThrowIfNull();

    #endregion


    #region Methods

    /// <inheritdoc/>
#pragma warning disable CA1065 // Do not raise exceptions in unexpected locations
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
#pragma warning restore CA1065 // Do not raise exceptions in unexpected locations

    protected virtual void Dispose(bool disposing)
    {
        // Only the first dispose hides the indicator; later calls do nothing.
        if (disposing && (!m_isDisposed))
        {
            m_isDisposed = true;

            // Trick the UI thread so the value will change in the main thread context
            m_dispatcher.CallOrInvoke(() => m_showable.Show = false);
        }
    }

    #endregion
}
