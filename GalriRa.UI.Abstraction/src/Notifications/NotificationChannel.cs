using Qualefen.Extensions;

namespace GalriRa.UI.Notifications
{
	/// <summary>
	/// Provides platform agnostic representation of an Android notification channel
	/// </summary>
	public readonly struct NotificationChannel
	{
		/// <summary>
		/// Instantiates an instance of type <see cref="NotificationChannel"/>.
		/// </summary>
		public NotificationChannel(string id, string name, string description, NotificationImportance importance)
		{
			// Id, name and description must all hold non-whitespace text, but a default instance
			// of the struct leaves them null.
			Id = id.ThrowIfNullOrWhiteSpace(nameof(id));
			Name = name.ThrowIfNullOrWhiteSpace(nameof(name));
			Description = description.ThrowIfNullOrWhiteSpace(nameof(description));
			Importance = importance;
		}

		/// <summary>
		/// Unique ID of the channel 
		/// </summary>
		public string Id { get; }

		/// <summary>
		/// User visible string for the channel
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// User visible description of the channel
		/// </summary>
		public string Description { get; }

		/// <summary>
		/// Level of interruption caused by notifications posted to this channel
		/// </summary>
		public NotificationImportance Importance { get; }
	}
}
