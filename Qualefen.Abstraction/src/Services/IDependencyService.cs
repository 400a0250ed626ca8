namespace Qualefen.Services {
	/// <summary>
	/// Provides facilities for dependency injection.
	/// </summary>
	public interface IDependencyService {
		/// <summary>
		/// Resolves an instance of the specified service type.
		/// </summary>
		/// <typeparam name="T">The type of service to resolve.</typeparam>
		T Resolve<T>()
			where T : class;
	}
}
