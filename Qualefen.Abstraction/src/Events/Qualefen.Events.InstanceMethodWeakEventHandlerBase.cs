/*
 * Shared base for weak handlers on instance methods. The constructor checks that the delegate's
 * target is exactly the given object and keeps only a weak reference to it. Derived classes supply
 * the MethodInfo, and matching checks for expiry or compares target and method name.
 */
#nullable enable
namespace Qualefen.Events
{
    public abstract class InstanceMethodWeakEventHandlerBase<TEventArgs, TTarget> where TTarget : class
    {
        protected abstract global::System.Reflection.MethodInfo MethodInfo { get; }

        protected global::System.WeakReference<TTarget> HandlerTarget { get; }

        public bool Expired
        {
            get
            {
                return !HandlerTarget.TryGetTarget(out _);
            }
        }
        public bool MatchesOrExpired(global::System.EventHandler<TEventArgs> otherHandler)
        {
            if(otherHandler == null) throw new global::System.ArgumentNullException(nameof(otherHandler));
            // An expired handler matches anything, so it can be removed. Otherwise the target must
            // be the same object and the method names equal; only the name is compared, so
            // overloads that share a name also match.
            return !HandlerTarget.TryGetTarget(out var target) || (object)target == otherHandler.Target && MethodInfo.Name == otherHandler.Method.Name;
        }
        public bool MatchesOrExpired(object otherTarget)
        {
            return !HandlerTarget.TryGetTarget(out var target) || (object)target == otherTarget;
        }
        protected InstanceMethodWeakEventHandlerBase(global::System.EventHandler<TEventArgs> handler, TTarget handlerTarget)
        {
            if(handler == null) throw new global::System.ArgumentNullException(nameof(handler));
            if((object?)handlerTarget == null) throw new global::System.ArgumentNullException(nameof(handlerTarget));
            // The delegate's target must be this very object, so a lambda capturing locals fails,
            // because its target is a closure object.
            if(handler.Target != (object)handlerTarget) throw new global::System.ArgumentException("handler must represent an instance method (synthetic or not) of handlerTarget.", nameof(handler));
            HandlerTarget = new global::System.WeakReference<TTarget>(handlerTarget);
        }
    }
}
