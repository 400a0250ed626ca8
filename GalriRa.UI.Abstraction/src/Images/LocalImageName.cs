/*
 * Wraps an image name; IsEmpty is true for a null or empty Name.
 */
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Images
{
	[ExcludeFromCodeCoverage]	
	public readonly record struct LocalImageName(string Name)
	{
		public bool IsEmpty => string.IsNullOrEmpty(Name);
	}
}
