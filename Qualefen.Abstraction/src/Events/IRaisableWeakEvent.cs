namespace Qualefen.Events {
	/// <summary>
	/// Represents an event with weak references to the handlers that can be
	/// raised.
	/// </summary>
	/// <typeparam name="TEventArgs">The arguments of the event.</typeparam>
	public interface IRaisableWeakEvent<TEventArgs> : IWeakEvent<TEventArgs> {
		/// <summary>
		/// Invokes the weak delegate.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The arguments of the event.</param>
		void Invoke( object sender, TEventArgs e );
	}
}
