namespace Qualefen.Input {
	/// <summary>
	/// A command whose parameter is of type <typeparamref name="T"/>.
	/// </summary>
	public interface ICommand<T> : ICommand {
	}
}
