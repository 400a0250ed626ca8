using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
	/// <summary>
	/// Provides a base implementation of <see cref="IContextMenuItem"/>.
	/// </summary>
	public abstract class ContextMenuItem : IContextMenuItem
	{
		/// <inheritdoc/>
		public abstract ICommand Command { get; }

		public ContextMenuItem(string title)
		{
			// Derived classes supply the command; the title must hold non-whitespace text.
			Title = title.ThrowIfNullOrWhiteSpace(nameof(title));
		}

		/// <inheritdoc/>
		public string Title { get; }
	}
}
