using System.Threading.Tasks;

namespace GalriRa.UI;

/// <summary>
/// Defines a manager capable of associating an arbitrary object to a given task.
/// Typically useful to sends context data and return a result asynchronously (i.e. to use with dialogues).
/// </summary>
/// <typeparam name="T">The type of the attached owner.</typeparam>
public interface IAttachedStateManager<T>
{
    /// <summary>
    /// Registers the task completion result to an object.
    /// </summary>
    /// <typeparam name="TOut">The output type of the task.</typeparam>
    /// <param name="obj">The object to register the given task to.</param>
    /// <param name="input">An optional attached parameter to the task.</param>
    public Task<TOut> Register<TOut>(T obj, object input);

    /// <summary>
    /// Gets the object associated to a task.
    /// </summary>
    /// <param name="obj">The owner of the registration.</param>
    /// <returns>The optional parameter.</returns>
    public TIn GetInput<TIn>(T obj)
        where TIn : class;

    /// <summary>
    /// Unregisters the association between a task and an object.
    /// </summary>
    /// <typeparam name="TOut">The output type of the task.</typeparam>
    /// <param name="obj">The owner of the registration.</param>
    /// <returns>The task completion source.</returns>
    public TaskCompletionSource<TOut> Unregister<TOut>(T obj);
}
