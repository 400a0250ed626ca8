using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Initialization {
	/// <summary>
	/// Represents an type that has lifetime methods for initializing asynchronously and uninitializing asynchronously.
	/// </summary>
	public interface IInitializable : System.IDisposable {
		/// <summary>
		/// Initializes the type asynchronously.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
		ValueTask InitializeAsync(CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Uninitializes the type asynchronously.
		/// </summary>
		/// <param name="cancellationToken">The cancellation token to cancel the operation.</param>
		ValueTask UninitializeAsync(CancellationToken cancellationToken = default(CancellationToken));
	}
}
