/*
 * Reflection-based weak handler: it keeps the handler's MethodInfo and only a weak reference to
 * the target. Each raise calls the method on the target while the target is alive. It returns
 * false once the target is collected, which signals the caller to unsubscribe.
 */
#nullable enable
namespace Qualefen.Events
{
    public class FallbackInstanceMethodWeakEventHandler<TEventArgs, TTarget> : global::Qualefen.Events.InstanceMethodWeakEventHandlerBase<TEventArgs, TTarget>, global::Qualefen.Events.IWeakEventHandler<TEventArgs> where TTarget : class
    {
        private readonly global::System.Reflection.MethodInfo m_methodInfo;

        public FallbackInstanceMethodWeakEventHandler(global::System.EventHandler<TEventArgs> handler, TTarget handlerTarget) : base(handler, handlerTarget)
        {
            // Only the MethodInfo is kept, because the delegate holds its target strongly and
            // would stop it from being collected.
            m_methodInfo = handler.Method;
        }
        public bool InvokeIfUnexpired(object? sender, TEventArgs e)
        {
            if(HandlerTarget.TryGetTarget(out var target))
            {
                // For MethodInfo.Invoke, an exception thrown inside the handler arrives wrapped in
                // TargetInvocationException.
                m_methodInfo.Invoke(target, new object?[] { sender, e });
                return true;
            }
            return false;
        }
        protected override global::System.Reflection.MethodInfo MethodInfo
        {
            get
            {
                return m_methodInfo;
            }
        }
    }
}
