using System.Threading.Tasks;
using Qualefen.Extensions;
using Qualefen.Input;

namespace GalriRa.UI.Presentation
{
	/// <summary>
	/// Provides a context menu item that executes a command that is not associated with the execution of a <see cref="IContextMenuItem"/>.
	///  </summary>
	public class BasicContextMenuItem : ContextMenuItem, IBasicContextMenuItem
	{
		/// <summary>
		/// Initializes a new instance of <see cref="BasicContextMenuItem"/>.
		/// </summary>
		/// <param name="title">The title of the context menu item.</param>
		/// <param name="execute">The function to invoke when the context menu item is executed.</param>
		/// <param name="commandFactory">The factory used to create commands.</param>
		public BasicContextMenuItem(string title, Func<IContextMenuItem, Task> execute, ICommandFactory commandFactory) : base(title!)
		{
			// Both arguments are checked before the command is created, so a null argument throws
			// here rather than later when the item is executed.
			ThrowHelper.ThrowIfNull(execute);
			ThrowHelper.ThrowIfNull(commandFactory);

			// The lambda captures this, so the action always receives this item as its argument;
			// the command is built once here and Command never changes afterwards.
			Command = commandFactory.Create(() => execute(this));
		}

		/// <summary>
		/// Initializes a new instance of <see cref="BasicContextMenuItem"/>.
		/// </summary>
		/// <param name="title">The title of the context menu item.</param>
		/// <param name="execute">The action to invoke when the context menu item is executed.</param>
		/// <param name="commandFactory">The factory used to create commands.</param>
		public BasicContextMenuItem(string title, Action<IContextMenuItem> execute, ICommandFactory commandFactory) : base(title!)
		{
			// Same checks as the asynchronous overload; the title itself is passed on to the base
			// without a check here.
			ThrowHelper.ThrowIfNull(execute);
			ThrowHelper.ThrowIfNull(commandFactory);

			Command = commandFactory.Create(() => execute(this));
		}

		/// <inheritdoc/>
		public override ICommand Command { get; }
	}
}
