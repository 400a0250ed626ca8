using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
	[global::System.AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method
		| AttributeTargets.Struct,
		AllowMultiple = false,
		Inherited = false
	)]
	internal sealed partial class NullableContextAttribute : Attribute
	{
		/// <inheritdoc />
		public NullableContextAttribute(byte c) => Flag = c;
	}
}
