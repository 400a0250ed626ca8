/*
 * Builds Command and Command<T> instances for the Qualefen ICommandFactory, with one overload for
 * each shape of execute delegate and optional can-execute delegate. Task-returning delegates are
 * wrapped in async lambdas that fit MAUI's synchronous Action signatures. Execute therefore
 * returns once the first await yields.
 */
using System;
using System.Threading.Tasks;
using Qualefen.Input;

namespace GalriRa.UI.Input;

public class CommandFactory : ICommandFactory
{
    public ICommand<T> Create<T>(Action<T> execute) => new Command<T>(execute);

    public ICommand<T> Create<T>(Action<T> execute, Func<T, bool> canExecute) => new Command<T>(execute, canExecute);

    public ICommand Create(Action<object> execute) => new Command(execute);

    public ICommand Create(Action<object> execute, Func<object, bool> canExecute) => new Command(execute, canExecute);

    public ICommand Create(Action execute) => new Command(execute);

    public ICommand Create(Action execute, Func<bool> canExecute) => new Command(execute, canExecute);

    public ICommand Create(Func<Task> execute)
    {
        // The wrapper becomes an async void action. ConfigureAwait(false) lets the rest of the
        // delegate continue off the calling thread, such as the UI thread.
        return new Command(async () => await execute().ConfigureAwait(false));
    }
    
    public ICommand Create(Func<Task> execute, Func<bool> canExecute)
    {
        return new Command(async () => await execute().ConfigureAwait(false), canExecute);
    }

    public ICommand<T> Create<T>(Func<T, Task> execute)
    {
        // Typed variants go through Command<T>, so a parameter of the wrong type skips execute and
        // the task is never started.
        return new Command<T>(async obj => await execute(obj).ConfigureAwait(false));
    }

    public ICommand<T> Create<T>(Func<T, Task> execute, Func<T, bool> canExecute)
    {
        return new Command<T>(async obj => await execute(obj).ConfigureAwait(false), canExecute);
    }

    public ICommand Create(Func<object, Task> execute)
    {
        return new Command(async obj => await execute(obj).ConfigureAwait(false));
    }

    public ICommand Create(Func<object, Task> execute, Func<object, bool> canExecute)
    {
        return new Command(async obj => await execute(obj).ConfigureAwait(false), canExecute);
    }
}
