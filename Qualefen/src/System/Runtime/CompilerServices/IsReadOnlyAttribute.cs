/*
 * An empty internal attribute class in System.Runtime.CompilerServices, defined in this assembly
 * itself.
 */
using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
	internal sealed class IsReadOnlyAttribute : global::System.Attribute
	{
	}
}
