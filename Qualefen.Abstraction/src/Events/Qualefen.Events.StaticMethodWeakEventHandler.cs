/*
 * Handler for static methods. It has no target to hold weakly, so it keeps the delegate itself,
 * never expires and always invokes.
 */
#nullable enable
namespace Qualefen.Events
{
    public class StaticMethodWeakEventHandler<TEventArgs> : global::Qualefen.Events.IWeakEventHandler<TEventArgs>
    {
        private readonly global::System.EventHandler<TEventArgs> m_handler;

        public StaticMethodWeakEventHandler(global::System.EventHandler<TEventArgs> handler)
        {
            if(handler == null) throw new global::System.ArgumentNullException(nameof(handler));
            if(handler.Target != null) throw new global::System.ArgumentException("handler must represent a static method (synthetic or not).", nameof(handler));
            m_handler = handler;
        }
        public bool Expired
        {
            get
            {
                return false;
            }
        }
        public bool MatchesOrExpired(global::System.EventHandler<TEventArgs> otherHandler)
        {
            if(otherHandler == null) throw new global::System.ArgumentNullException(nameof(otherHandler));
            // Only static delegates can match, and only when they refer to the same method.
            return otherHandler.Target == null && m_handler.Method.Equals(otherHandler.Method);
        }
        /// <summary>
        /// A static handler has no target, so it matches only a null target.
        /// </summary>
        public bool MatchesOrExpired(object? otherTarget)
        {
            return otherTarget == null;
        }
        /// <summary>
        /// It always returns true, so a subscription wrapper around it never removes itself.
        /// </summary>
        public bool InvokeIfUnexpired(object? sender, TEventArgs e)
        {
            m_handler.Invoke(sender, e);
            return true;
        }
    }
}
