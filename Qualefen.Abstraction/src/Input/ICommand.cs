namespace Qualefen.Input {
	/// <summary>
	/// Represents a command whose ability to execute can be re-evaluated.
	/// </summary>
	public interface ICommand : System.Windows.Input.ICommand {
		/// <summary>
		/// Notifies that the ability of the command to execute has changed.
		/// </summary>
		void ChangeCanExecute();
	}
}
