/*
 * Gives view models a list of child view models that are initialized and uninitialized together
 * with the parent. Both operations start every child in registration order and return one task
 * that completes when all have finished. That task faults if any child fails. With no children,
 * both return an already completed task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Threading;

namespace GalriRa.Apex.Core.ViewModels;

public abstract class ViewModelBase(
    Lazy<IDispatcher> dispatcher) :
    
    Qualefen.ViewModels.InitializableViewModel(dispatcher)
{
    /// <summary>
    /// Children are only ever added, never removed, so each registered child takes part in every
    /// later initialize and uninitialize.
    /// </summary>
    private readonly List<Qualefen.ViewModels.IInitializableViewModel> m_children = [];

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        if(m_children.Count == 0)
        {
            return Task.CompletedTask;
        }

        var tasks = new List<Task>(m_children.Count);
        foreach(var child in m_children)
        {
            var task = child.InitializeAsync(cancellationToken).AsTask();
            tasks.Add(task);
        }

        return Task.WhenAll(tasks);
    }

    protected override Task OnUninitializeAsync(CancellationToken cancellationToken)
    {
        if(m_children.Count == 0)
        {
            return Task.CompletedTask;
        }

        var tasks = new List<Task>(m_children.Count);
        foreach(var child in m_children)
        {
            // Uninitialization is not reversed: children are torn down concurrently, just as they
            // were started.
            var task = child.UninitializeAsync(cancellationToken).AsTask();
            tasks.Add(task);
        }

        return Task.WhenAll(tasks);
    }

    protected void AddChild(Qualefen.ViewModels.IInitializableViewModel child)
    {
        child.ThrowIfNull();
        m_children.Add(child);
    }
}
