/*
 * Builds IWeakEventHandler instances from a handler, either with an explicit class-typed target or
 * without one.
 */
using System;

namespace Qualefen.Events {
	public interface IWeakEventHandlerFactory {
		IWeakEventHandler<TEventArgs> Create<TEventArgs, TTarget>(
			EventHandler<TEventArgs> handler,
			TTarget handlerTarget)
			where TTarget : class;
		IWeakEventHandler<TEventArgs> Create<TEventArgs>(EventHandler<TEventArgs> handler);
	}
}
