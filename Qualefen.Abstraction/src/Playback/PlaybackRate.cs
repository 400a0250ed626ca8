namespace Qualefen.Playback {
	/// <summary>
	/// Represents the rate for IPlayable at which media is played back.
	/// Default is <see cref="ForwardRealtime"/>.
	/// </summary>
	public enum PlaybackRate {
		/// <summary>
		/// Indicates the eight-times playback rate in reverse.
		/// </summary>
		BackEightTimes = -5,
		/// <summary>
		/// Indicates the four-times playback rate in reverse.
		/// </summary>
		BackFourTimes = -4,
		/// <summary>
		/// Indicates the double playback rate in reverse.
		/// </summary>
		BackTwoTimes = -3,
		/// <summary>
		/// Indicates the realtime playback rate in reverse.
		/// </summary>
		BackRealtime = -2,
		/// <summary>
		/// Indicates the half-speed playback rate in reverse.
		/// </summary>
		BackHalf = -1,

		/// <summary>
		/// Indicates the half-speed playback rate forward.
		/// </summary>
		ForwardHalf = 1,
		/// <summary>
		/// Indicates the realtime playback rate forward.
		/// </summary>
		ForwardRealtime = 2,
		/// <summary>
		/// Indicates the double playback rate forward.
		/// </summary>
		ForwardTwoTimes = 3,
		/// <summary>
		/// Indicates the four-times playback rate forward.
		/// </summary>
		ForwardFourTimes = 4,
		/// <summary>
		/// Indicates the eight-times playback rate forward.
		/// </summary>
		ForwardEightTimes = 5,
	}
}
