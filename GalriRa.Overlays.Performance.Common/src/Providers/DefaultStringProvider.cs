using System;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Overlays.Performance.Common.Providers;

/// <summary>
/// Provides no translated strings; every lookup returns null.
/// </summary>
public class DefaultStringProvider : ITranslatedStringProvider
{
    /// <inheritdoc />
    public string? GetLocaleString(string key) => null;
    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    public event EventHandler<EventArgs>? ResourcesChanged
    {
        // Subscriptions are ignored because this provider's strings never change, so there is
        // nothing to raise.
        add { }
        remove { }
    }
}
