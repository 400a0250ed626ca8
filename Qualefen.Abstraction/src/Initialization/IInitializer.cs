using System;

namespace Qualefen.Initialization {
	/// <summary>
	/// Represents a type that can notify when it initializes and uninitializes.
	/// </summary>
	public interface IInitializer {
		/// <summary>
		/// Occurs when the type initializes.
		/// </summary>
		event EventHandler Initialize;
		/// <summary>
		/// Occurs when the type uninitializes.
		/// </summary>
		event EventHandler Uninitialize;
	}
}
