/*
 * Attaches a handler to the event with the given name on a sender, tied to a class-typed target
 * object.
 */
using System;

namespace Qualefen.Events {
	public interface IEventWeakManipulator {
		void Add<TEventArgs, TTarget>(
			object sender,
			string eventName,
			EventHandler<TEventArgs> handler,
			TTarget handlerTarget)
			where TTarget : class;
	}
}
