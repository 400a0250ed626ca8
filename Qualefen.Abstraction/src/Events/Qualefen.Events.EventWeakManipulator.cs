/*
 * Subscribes a wrapper delegate to a sender's event through reflection. The wrapper forwards each
 * raise to a weak handler made by the injected factory. The first raise that finds the handler's
 * target collected removes the wrapper from the event. The sender holds only the wrapper, not the
 * target, so the target can be collected while the sender lives.
 */
#nullable enable
namespace Qualefen.Events
{
    public class EventWeakManipulator : global::Qualefen.Events.IEventWeakManipulator
    {
        private readonly global::Qualefen.Events.IWeakEventHandlerFactory m_handlerFactory;

        public EventWeakManipulator(global::Qualefen.Events.IWeakEventHandlerFactory handlerFactory)
        {
            m_handlerFactory = handlerFactory ?? throw new global::System.ArgumentNullException(nameof(handlerFactory));
        }
        public void Add<TEventArgs, TTarget>(object sender, string? eventName, global::System.EventHandler<TEventArgs> handler, TTarget handlerTarget) where TTarget : class
        {
            if(sender == null) throw new global::System.ArgumentNullException(nameof(sender));
            var senderType = sender.GetType();
            // A null name becomes ".", which no event can be called. The lookup then fails into
            // the ArgumentException below rather than GetEvent throwing ArgumentNullException.
            var eventInfo = senderType.GetEvent(eventName ?? ".");
            if(eventInfo == null) throw new global::System.ArgumentException(string.Format("Cannot find event {0} on {1}.", eventName, senderType), nameof(eventName));
            Add<TEventArgs>(sender, eventInfo, m_handlerFactory.Create<TEventArgs, TTarget>(handler, handlerTarget));
        }
        private static void Add<TEventArgs>(object originalSender, global::System.Reflection.EventInfo originalEventInfo, global::Qualefen.Events.IWeakEventHandler<TEventArgs> originalHandler)
        {
            // The variable is declared before the lambda so the lambda can pass itself to the
            // remove accessor.
            global::System.EventHandler<TEventArgs>? handler = null;
            handler = (sender, e) =>
            {
                if(!originalHandler.InvokeIfUnexpired(sender, e))
                {
                    // Swapping the captured EventInfo for null lets only the first raise that sees
                    // expiry remove the wrapper. Concurrent or later raises read null and skip the
                    // removal.
                    var eventInfo = global::System.Threading.Interlocked.Exchange(ref originalEventInfo, null!);
                    if(eventInfo != null)
                    {
                        eventInfo.GetRemoveMethod().Invoke(originalSender, new object[] { handler! });
                    }
                }
            };
            // The add accessor is invoked with the wrapper as an EventHandler of TEventArgs. The
            // event's delegate type has to accept it, or reflection rejects the argument.
            originalEventInfo.GetAddMethod().Invoke(originalSender, new object[] { handler });
        }
    }
}
