/*
 * Accepts task-producing delegates; Enqueue returns a task for the queued work.
 */
using System;
using System.Threading.Tasks;

namespace Qualefen.Threading
{
    public interface ITaskQueue
    {
        Task Enqueue( Func<Task> newTask );
    }
}
