/*
 * Extension entry points that subscribe a handler to an event found by name, with the handler's
 * target held weakly. All calls share one static EventWeakManipulator built with the default
 * factory. The builder form takes the sender, event name and target first; Of then supplies the
 * handler, so TEventArgs is inferred from the handler.
 */
#nullable enable
namespace Qualefen.Events
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class EventSenderExtensions
    {
        private static readonly global::Qualefen.Events.EventWeakManipulator s_adder = new global::Qualefen.Events.EventWeakManipulator(new global::Qualefen.Events.WeakEventHandlerFactory());

        public static void AddWeak<TEventArgs, TTarget>(this object sender, string? eventName, global::System.EventHandler<TEventArgs> handler, TTarget handlerTarget) where TTarget : class
        {
            s_adder.Add<TEventArgs, TTarget>(sender, eventName, handler, handlerTarget);
        }
        public static AddWeakBuilder<TTarget> AddWeak<TTarget>(this object sender, string? eventName, TTarget handlerTarget) where TTarget : class
        {
            return new AddWeakBuilder<TTarget>(sender, eventName, handlerTarget);
        }
        /// <summary>
        /// The builder only stores its three arguments; nothing is subscribed until Of is called.
        /// </summary>
        public struct AddWeakBuilder<TTarget> where TTarget : class
        {
            private object m_sender;
            private string? m_eventName;
            private TTarget m_handlerTarget;

            internal AddWeakBuilder(object sender, string? eventName, TTarget handlerTarget)
            {
                m_sender = sender;
                m_eventName = eventName;
                m_handlerTarget = handlerTarget;
            }
            [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
            public override bool Equals(object? obj)
            {
                return false;
            }
            [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
            public override int GetHashCode()
            {
                return 0;
            }
            /// <summary>
            /// Each call subscribes once, so calling Of twice adds two subscriptions. A
            /// default-constructed builder has a null sender and throws ArgumentNullException here.
            /// </summary>
            public void Of<TEventArgs>(global::System.EventHandler<TEventArgs> handler)
            {
                global::Qualefen.Events.EventSenderExtensions.AddWeak<TEventArgs, TTarget>(m_sender, m_eventName, handler, m_handlerTarget);
            }
        }
    }
}
