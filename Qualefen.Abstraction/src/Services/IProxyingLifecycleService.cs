namespace Qualefen.Services {
	/// <summary>
	/// Represents a service for responding to lifecycle changes to the app.
	/// </summary>
	public interface IProxyingLifecycleService : ILifecycleService {
		/// <summary>
		/// Fires when the application is about to be put in a sleep state.
		///
		/// SAVE STATE IMMEDIATELY!
		///
		/// When an application is put into a sleep state, a background thread is created, and limited time is given to
		/// save state before the operating system kills the process.
		/// </summary>
		void OnSleep();
		/// <summary>
		/// Fires when the application resumes from a sleep state.
		///
		/// It is at this point where listeners should reinit state and resume the application.
		/// </summary>
		void OnResume();
		/// <summary>
		/// Fires when the OS requests that the application releases memory.
		///
		/// This should occur before entering sleep mode.
		///
		/// Ensure anything in memory that isn't needed is released immediately.
		/// </summary>
		void OnTrimMemory();
	}
}
