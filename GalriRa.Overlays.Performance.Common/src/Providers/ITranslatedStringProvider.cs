namespace GalriRa.Overlays.Performance.Common.Providers

{
	/// <summary>
	/// Abstraction over logic to retrieve translated strings from a file.
	/// </summary>
	public interface ITranslatedStringProvider
	{
		/// <summary>
		/// Gets the translated string with the provided key from the currently selected file.
		/// </summary>
		/// <param name="key">The key for the requested translation</param>
		/// <returns>The string associated with the requested key.</returns>
		string GetLocaleString(string key);

		/// <summary>
		/// Raised when the values in the loaded locale file are updated.
		/// </summary>
		event EventHandler<EventArgs>? ResourcesChanged;
	}
}
