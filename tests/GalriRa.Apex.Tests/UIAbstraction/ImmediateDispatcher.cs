using Qualefen.Threading;

namespace GalriRa.Apex.Tests.UIAbstraction;

/// <summary>
/// Test double for the UI dispatcher: runs the work at once on the calling thread.
/// </summary>
public sealed class ImmediateDispatcher : IDispatcher
{
    public void Invoke(Action work) => work();

    public void CallOrInvoke(Action work) => work();

    public Task InvokeAsync(Action work)
    {
        work();
        return Task.CompletedTask;
    }

    public Task<TResult> InvokeAsync<TResult>(Func<TResult> work) => Task.FromResult(work());

    public Task InvokeAsync(Func<Task> work) => work();

    public Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> work) => work();
}
