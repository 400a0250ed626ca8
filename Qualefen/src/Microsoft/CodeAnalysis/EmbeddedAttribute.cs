/*
 * An empty internal attribute class in the Microsoft.CodeAnalysis namespace, carrying no data.
 */
using Microsoft.CodeAnalysis;

namespace Microsoft.CodeAnalysis
{
	internal sealed class EmbeddedAttribute : global::System.Attribute
	{
	}
}
