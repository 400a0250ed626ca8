/*
 * Gives each registered object a fresh integer id, stored on it through the subclass's SetId, and
 * maps that id to an input and a TaskCompletionSource. Register returns the pending task. GetInput
 * reads the input back, and Unregister removes the entry and returns the source for the caller to
 * complete. Both throw once the entry is gone.
 */
using System.Collections.Concurrent;
using Qualefen.Extensions;

namespace GalriRa.UI;

/// <summary>
/// Associates objects with an input value and a pending result.
/// </summary>
public abstract class AttachedStateManager<T> : IAttachedStateManager<T>
{
    private readonly ConcurrentDictionary<int, (object? input, object output)> m_ids = new();
    private volatile int m_lastId;

    protected AttachedStateManager()
    {
    }

    public Task<TOut> Register<TOut>(T obj, object? input)
    {
        obj.ThrowIfNull();

        var tcs = new TaskCompletionSource<TOut>();
        // Interlocked.Increment keeps ids distinct across threads, and the first id is 1.
        int id = Interlocked.Increment(ref m_lastId);
        SetId(obj, id);
        m_ids[id] = (input, tcs);

        return tcs.Task;
    }

    public TIn? GetInput<TIn>(T obj)
        where TIn : class
    {
        obj.ThrowIfNull();

        if (!m_ids.TryGetValue(GetId(obj), out (object? input, object output) k))
        {
            throw new InvalidOperationException("obj is no longer registered with this object.");
        }
        else
        {
            return (TIn?) k.input;
        }
    }

    public TaskCompletionSource<TOut> Unregister<TOut>(T obj)
    {
        obj.ThrowIfNull();

        int id = GetId(obj);
        if (!m_ids.TryGetValue(id, out (object? input, object output) k))
        {
            throw new InvalidOperationException("obj is no longer registered with this object.");
        }
        else
        {
            // TOut must match the type given to Register, or this cast throws.
            var tcs = (TaskCompletionSource<TOut>) k.output;
            _ = m_ids.TryRemove(id, out _);
            return tcs;
        }
    }

    protected abstract void SetId(T obj, int id);

    protected abstract int GetId(T obj);
}
