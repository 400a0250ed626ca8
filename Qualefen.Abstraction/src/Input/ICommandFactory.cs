/*
 * Builds commands from delegates. Each execute form, synchronous or Task-returning, comes both
 * with and without a canExecute predicate, and the generic overloads yield ICommand<T> with typed
 * parameters.
 */
using System;
using System.Threading.Tasks;

namespace Qualefen.Input {
	/// <summary>
	/// Represents a factory of commands.
	/// </summary>
	public interface ICommandFactory {
		ICommand<T> Create<T>(Action<T> execute);
		ICommand<T> Create<T>(Action<T> execute, Func<T, bool> canExecute);
		ICommand<T> Create<T>(Func<T, Task> execute);
		ICommand<T> Create<T>(Func<T, Task> execute, Func<T, bool> canExecute);
		ICommand Create(Action<object> execute);
		ICommand Create(Action<object> execute, Func<object, bool> canExecute);
		ICommand Create(Action execute);
		ICommand Create(Action execute, Func<bool> canExecute);
		ICommand Create(Func<Task> execute);
		ICommand Create(Func<Task> execute, Func<bool> canExecute);
		ICommand Create(Func<object, Task> execute);
		ICommand Create(Func<object, Task> execute, Func<object, bool> canExecute);
	}
}
