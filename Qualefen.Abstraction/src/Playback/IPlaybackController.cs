using System;
using System.Collections.Generic;

namespace Qualefen.Playback {
	/// <summary>
	/// Represents a controller for an IPlayable.
	/// </summary>
	public interface IPlaybackController : IPlayable {
		/// <summary>
		/// Gets a collection of registered playables.
		/// </summary>
		IEnumerable<IPlayable> Playables {
			// Register and Unregister keep this set of driven playables.
			get;
		}
		/// <summary>
		/// Gets or sets the valid start and end times to play.
		/// </summary>
		Data.ITimeRange Range {
			// Setting Range raises RangeChanged.
			get;
			set;
		}
		/// <summary>
		/// Occurs when the valid start and end times to play have changed.
		/// </summary>
		event EventHandler<ValueEventArgs<Data.ITimeRange>> RangeChanged;


		/// <summary>
		/// Activates the specified driver.
		/// </summary>
		/// <param name="driver">The driver to activate.</param>
		void ActivateDriver(IPlayable driver);
		/// <summary>
		/// Deactivates the current driver.
		/// </summary>
		void DeactivateDriver();
		/// <summary>
		/// Registers a playable to this object to facilitate playback.
		/// </summary>
		/// <param name="playable">The playable to register.</param>
		void Register(IPlayable playable);
		/// <summary>
		/// Unregisters a previously-registered playable.
		/// </summary>
		/// <param name="playable">The playable to unregister.</param>
		void Unregister(IPlayable playable);

		/// <summary>
		/// Suspends the default driver and prevents it from being driven.
		/// </summary>
		[Obsolete("Do nothing instead.")]
		void SuspendDefaultDriver();
		/// <summary>
		/// Resumes the default driver and allows it to drive.
		/// </summary>
		[Obsolete("Do nothing instead.")]
		void ResumeDefaultDriver();

		/// <summary>
		/// Immediately pause all playables without using playback methods.
		/// </summary>
		void PauseAbruptly();
	}
}
