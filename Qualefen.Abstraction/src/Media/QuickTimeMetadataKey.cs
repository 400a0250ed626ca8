namespace Qualefen.Media {
	/// <summary>
	/// Represents a key of QuickTime metadata.
	/// </summary>
	public enum QuickTimeMetadataKey {
		/// <summary>
		/// Indicates the "title" key is to be used.
		/// </summary>
		Title,
		/// <summary>
		/// Indicates the "identifier" key is to be used.
		/// </summary>
		Identifier
	}
}
