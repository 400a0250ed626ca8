/*
 * Dispatches work: Invoke and CallOrInvoke take a plain action, while the InvokeAsync overloads
 * return tasks that carry the work's result for both synchronous and task-returning delegates.
 */
using System;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface IDispatcher
    {
        void Invoke( Action work );
        void CallOrInvoke( Action work );
        Task InvokeAsync( Action work );
        Task<TResult> InvokeAsync<TResult>( Func<TResult> work );
        Task InvokeAsync( Func<Task> work );
        Task<TResult> InvokeAsync<TResult>( Func<Task<TResult>> work );
    }
}
