/*
 * Picks the weak-handler implementation. An instance handler first tries
 * DefaultInstanceMethodWeakEventHandler and falls back to the reflection-based handler when that
 * constructor throws NotSupportedException. Other exceptions, such as argument errors, propagate.
 * Static delegates get StaticMethodWeakEventHandler.
 */
#nullable enable
namespace Qualefen.Events
{
    public class WeakEventHandlerFactory : global::Qualefen.Events.IWeakEventHandlerFactory
    {
        public global::Qualefen.Events.IWeakEventHandler<TEventArgs> Create<TEventArgs, TTarget>(global::System.EventHandler<TEventArgs> handler, TTarget handlerTarget) where TTarget : class
        {
            try 
            {
                return new global::Qualefen.Events.DefaultInstanceMethodWeakEventHandler<TEventArgs, TTarget>(handler, handlerTarget);
            }
            catch(global::System.NotSupportedException)
            {
                return new global::Qualefen.Events.FallbackInstanceMethodWeakEventHandler<TEventArgs, TTarget>(handler, handlerTarget);
            }
        }
        /// <summary>
        /// The delegate must have a null target, or the constructor throws ArgumentException.
        /// </summary>
        public global::Qualefen.Events.IWeakEventHandler<TEventArgs> Create<TEventArgs>(global::System.EventHandler<TEventArgs> handler)
        {
            return new global::Qualefen.Events.StaticMethodWeakEventHandler<TEventArgs>(handler);
        }
        public WeakEventHandlerFactory()
        {
        }
    }
}
