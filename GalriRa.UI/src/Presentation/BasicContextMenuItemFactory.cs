using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
	/// <summary>
	/// Creates instances of <see cref="IBasicContextMenuItem"/>.
	/// </summary>
	public class BasicContextMenuItemFactory : IBasicContextMenuItemFactory
	{
		/// <summary>
		/// Shared by every item this factory creates; each item builds its own command from it.
		/// </summary>
		private readonly ICommandFactory m_commandFactory;

		/// <summary>
		/// Initializes a new instance of <see cref="BasicContextMenuItemFactory"/>.
		/// </summary>
		/// <param name="commandFactory">The factory used to create commands.</param>
		public BasicContextMenuItemFactory(ICommandFactory commandFactory)
		{
			// A null factory fails at construction, not on the first Create call.
			m_commandFactory = ThrowHelper.ThrowIfNull(commandFactory);
		}

		/// <inheritdoc/>
		public IBasicContextMenuItem Create(string title, Action<IContextMenuItem> execute) => new BasicContextMenuItem(title, execute, m_commandFactory);

		/// <inheritdoc/>
		public IBasicContextMenuItem Create(string title, Func<IContextMenuItem, Task> execute) => new BasicContextMenuItem(title, execute, m_commandFactory);
	}
}
