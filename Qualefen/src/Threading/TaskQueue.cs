/*
 * Runs queued async work one after another. Each Enqueue chains the new work after the previous
 * task, even if that task faulted, and Unwrap makes the returned task finish only when the work's
 * own task finishes.
 */
namespace Qualefen.Threading;

using System;
using System.Threading.Tasks;

public class TaskQueue : ITaskQueue
{
    private Task m_lastTask = Task.FromResult(false);
    private readonly object m_lockObject = new();

    public Task Enqueue(Func<Task> newTask)
    {
        lock (m_lockObject)
        {
            Task currentTask = m_lastTask.ContinueWith(
                _ => newTask(),
                TaskScheduler.Current
            ).Unwrap();

            m_lastTask = currentTask;

            return currentTask;
        }
    }
}
