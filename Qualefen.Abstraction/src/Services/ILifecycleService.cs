using System;
using Qualefen.Events;

namespace Qualefen.Services {
	/// <summary>
	/// Represents a service for responding to lifecycle changes to the app.
	/// </summary>
	public interface ILifecycleService {
		/// <summary>
		/// Occurs when the application is about to be put in a sleep state.
		/// 
		/// SAVE STATE IMMEDIATELY!
		/// 
		/// When an application is put into a sleep state, a background thread is created, and limited time is given to
		/// save state before the operating system kills the process.
		/// </summary>
		IWeakEvent<EventArgs> Sleeping {
			// Handlers are held weakly, so a subscriber that has been collected receives nothing.
			get;
		}
		/// <summary>
		/// Occurs when the application resumes from a sleep state.
		/// 
		/// It is at this point where listeners should reinit state and resume the application.
		/// </summary>
		IWeakEvent<EventArgs> Resuming {
			get;
		}
		/// <summary>
		/// Occurs when the OS requests that the application releases memory.
		///
		/// This should occur before entering sleep mode.
		///
		/// Ensure anything in memory that isn't needed is released immediately.
		/// </summary>
		IWeakEvent<EventArgs> TrimRequested {
			get;
		}
	}
}
