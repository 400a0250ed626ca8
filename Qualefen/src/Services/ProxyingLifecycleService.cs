/*
 * Exposes three weak events for sleep, resume and memory trim. Each one is raised when the
 * matching On method is called, with this service as sender and EventArgs.Empty as arguments.
 */
namespace Qualefen.Services;

using Qualefen.Events;

using System;

public class ProxyingLifecycleService : IProxyingLifecycleService
{
    private readonly IRaisableWeakEvent<EventArgs> m_sleeping;
    private readonly IRaisableWeakEvent<EventArgs> m_resuming;
    private readonly IRaisableWeakEvent<EventArgs> m_trimRequested;

    /// <summary>
    /// The factory is called three times, so each event gets the instance returned by its own call.
    /// </summary>
    public ProxyingLifecycleService(Func<IRaisableWeakEvent<EventArgs>> weakEventFactory)
    {
        if (weakEventFactory is null)
            throw new ArgumentNullException(nameof(weakEventFactory));

        m_sleeping = weakEventFactory();
        m_resuming = weakEventFactory();
        m_trimRequested = weakEventFactory();
    }

    public IWeakEvent<EventArgs> Sleeping => m_sleeping;

    public IWeakEvent<EventArgs> Resuming => m_resuming;

    public IWeakEvent<EventArgs> TrimRequested => m_trimRequested;

    public void OnSleep()
    {
        m_sleeping.Invoke(this, EventArgs.Empty);
    }

    public void OnResume()
    {
        m_resuming.Invoke(this, EventArgs.Empty);
    }

    public void OnTrimMemory()
    {
        m_trimRequested.Invoke(this, EventArgs.Empty);
    }
}
