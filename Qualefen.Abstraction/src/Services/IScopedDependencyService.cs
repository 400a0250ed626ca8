using Autofac;

namespace Qualefen.Services {
	/// <summary>
	/// Provides facilities for dependency injection at multiple levels of dependencies.
	/// </summary>
	public interface IScopedDependencyService : IDependencyService {
		/// <summary>
		/// Gets the dependency service at the root.
		/// </summary>
		IScopedDependencyService Root {
			// Root points to the top scope, and Scope points to this level.
			get;
		}
		/// <summary>
		/// Gets the scope at this dependency service.
		/// </summary>
		ILifetimeScope Scope {
			get;
		}
	}
}
