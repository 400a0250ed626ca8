namespace Qualefen.Playback {
	/// <summary>
	/// Represents an object that can be controlled by a playback controller.
	/// </summary>
	public interface IPlaybackControllable {
		/// <summary>
		/// Sets the current driver.
		/// </summary>
		/// <remarks>
		/// The driver can be null. When the driver is null, this object will act as its own driver.
		/// </remarks>
		/// <param name="driver">The driver.</param>
		void SetDriver(IPlayable driver);
	}
}
