using System;

namespace Qualefen.Events {
	/// <summary>
	/// Represents an event with weak references to the handlers.
	/// </summary>
	/// <typeparam name="TEventArgs">The arguments of the event.</typeparam>
	public interface IWeakEvent<TEventArgs> {
		/// <summary>
		/// Adds an event handler, ensuring the handler has a weak reference to
		/// the target of the handler.
		/// </summary>
		/// <typeparam name="TTarget">The type of the target.</typeparam>
		/// <param name="handler">The handler.</param>
		/// <param name="handlerTarget">The target of the handler.</param>
		void Add<TTarget>(EventHandler<TEventArgs> handler, TTarget handlerTarget)
			where TTarget : class;
		/// <summary>
		/// Adds an event handler, ensuring the handler has a weak reference to
		/// the target of the handler.
		/// </summary>
		/// <param name="handler">The handler.</param>
		void Add(EventHandler<TEventArgs> handler);
		/// <summary>
		/// Removes an event handler.
		/// </summary>
		/// <param name="handler">The handler.</param>
		void Remove(EventHandler<TEventArgs> handler);
		/// <summary>
		/// Removes a target from having handlers.
		/// </summary>
		/// <param name="handlerTarget">The target to remove.</param>
		void Remove(object handlerTarget);
	}
}
