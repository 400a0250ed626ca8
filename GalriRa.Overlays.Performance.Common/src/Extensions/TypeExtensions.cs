using System.IO;

namespace GalriRa.Overlays.Performance.Common.Extensions;

/// <summary>
/// Extensions around <see cref="Type"/>.
/// </summary>
public static class TypeExtensions
{
	/// <summary>
	/// Relative to the assembly of the <paramref name="type"/> get the manifest resource stream.
	/// </summary>
	/// <param name="type"><see cref="Type"/> which defines the assembly</param>
	/// <param name="name">Name of the file relative to that assembly</param>
	/// <returns>The requested stream.</returns>
	public static Stream GetManifestResourceStream(this Type type, string name)
	{
		type.ThrowIfNull(nameof(type));

		// The type's namespace prefixes the name, so the name is only the file part within that
		// namespace.
		return type
			.Assembly
			.GetManifestResourceStream(type, name);
	}
}
