namespace Qualefen.Playback {
	/// <summary>
	/// Represents the state of an object to play.
	/// </summary>
	public enum PlaybackState {
		/// <summary>
		/// Indicates the media is paused at <see cref="IPlayable.Position"/>.
		/// </summary>
		Paused,
		/// <summary>
		/// Indicates the media is playing forward at <see cref="IPlayable.Position"/>.
		/// </summary>
		Playing,
	}
}
