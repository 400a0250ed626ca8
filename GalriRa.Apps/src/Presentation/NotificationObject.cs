/*
 * Notification base class that also exposes the lazily created dispatcher it passes to its base.
 * Reading Dispatcher forces creation of the dispatcher if nothing has created it yet.
 */
namespace GalriRa.Apps.Presentation
{
    using System;
    using Qualefen.Attributes;
    using Qualefen.Threading;

    public class NotificationObject : Qualefen.Presentation.NotificationObject
    {
        public NotificationObject([ValidatedNotNull] Lazy<IDispatcher> dispatcher) : base(dispatcher)
        {
            m_dispatcher = dispatcher;
        }
        
        public IDispatcher Dispatcher => m_dispatcher.Value;

        private readonly Lazy<IDispatcher> m_dispatcher;
    }
}
