/*
 * Wraps a single event handler. Expired and MatchesOrExpired let owners prune it, and
 * InvokeIfUnexpired returns a bool.
 */
using System;

namespace Qualefen.Events {
	public interface IWeakEventHandler<TEventArgs> {
		bool Expired {
			get;
		}
		bool MatchesOrExpired(EventHandler<TEventArgs> otherHandler);
		bool MatchesOrExpired(object otherTarget);
		bool InvokeIfUnexpired(object sender, TEventArgs e);
	}
}
