/*
 * Calls an instance-method event handler without the delegate holding its target. The constructor
 * rebinds the handler's method as an open delegate that takes the target as its first argument.
 * InvokeIfUnexpired supplies that target from HandlerTarget only while it can still be retrieved,
 * and returns whether the call happened.
 */
using System;
using System.Reflection;

namespace Qualefen.Events
{
    public class DefaultInstanceMethodWeakEventHandler<TEventArgs, TTarget> : InstanceMethodWeakEventHandlerBase<TEventArgs, TTarget>, IWeakEventHandler<TEventArgs> where TTarget : class
    {
        private readonly Action<TTarget, object, TEventArgs> m_openHandler;

        public DefaultInstanceMethodWeakEventHandler(EventHandler<TEventArgs> handler, TTarget handlerTarget)
            : base(handler, handlerTarget)
        {
            try
            {
                // Binding with a null target yields an open instance delegate; a method that
                // cannot bind this way surfaces as NotSupportedException wrapping the original
                // exception.
                m_openHandler = (Action<TTarget, object, TEventArgs>)Delegate.CreateDelegate(typeof(Action<TTarget, object, TEventArgs>), null, handler.Method);
            }
            catch (Exception e) when (e is ArgumentException || e is NotSupportedException)
            {
                throw new NotSupportedException($"{nameof(handler)} is not of a supported variety.", e);
            }
        }

        public bool InvokeIfUnexpired(object sender, TEventArgs e)
        {
            bool invokedSuccessfully;
            if (HandlerTarget.TryGetTarget(out TTarget target))
            {
                m_openHandler(target, sender, e);
                invokedSuccessfully = true;
            }
            else
            {
                invokedSuccessfully = false;
            }

            return invokedSuccessfully;
        }

        protected override MethodInfo MethodInfo => m_openHandler.Method;
    }
}
