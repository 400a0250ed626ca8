/*
 * Base for bottom-sheet menu items. The constructor checks the factory, the title and the optional
 * icon, then uses the factory to build Command around the derived class's ExecuteAsync. A derived
 * class defines the item's action only by overriding that method.
 */
using System;
using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
	/// <summary>
	/// Provides a base implementation of <see cref="IBottomSheetMenuItem"/>.
	/// </summary>
	public abstract class BottomSheetMenuItem : IBottomSheetMenuItem
	{
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="ArgumentException"></exception>
		protected BottomSheetMenuItem(string title, string iconGlyph, ICommandFactory commandFactory)
		{
			if (commandFactory == null)
			{
				throw new ArgumentNullException(nameof(commandFactory));
			}

			Title = title.ThrowIfNullOrWhiteSpace(nameof(title));

			// an icon is optional
			if (iconGlyph != null)
			{
				// A null glyph is allowed and leaves IconGlyph null; an empty or whitespace-only
				// glyph is rejected.
				if (string.IsNullOrWhiteSpace(iconGlyph))
				{
					throw new ArgumentException("Must contain non-whitespace characters", nameof(iconGlyph));
				}

				IconGlyph = iconGlyph;
			}

			// The method group is passed as a delegate, so each derived override becomes the body
			// of the command.
			Command = commandFactory.Create(ExecuteAsync);
		}

		#region IBottomSheetMenuItem

		/// <inheritdoc/>
		public string Title { get; }

		/// <inheritdoc/>
		public string IconGlyph { get; }

		/// <inheritdoc/>
		public ICommand Command { get; }

		#endregion

		protected abstract Task ExecuteAsync();
	}
}
