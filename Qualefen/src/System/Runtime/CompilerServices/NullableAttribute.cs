using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
	/// <summary>https://github.com/dotnet/roslyn/blob/main/docs/features/nullable-metadata.md</summary>
	[global::System.AttributeUsage(
		AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter
		| AttributeTargets.Property | AttributeTargets.ReturnValue,
		AllowMultiple = false,
		Inherited = false
	)]
	internal sealed partial class NullableAttribute : Attribute
	{
		// This attribute has a constructor that takes byte[], and another one tha takes byte.
		// That is because there are at least 2 different default ways Roslyn generates this attribute.
		// i.e. The 'original' PCL and .NET Standard 2.1

		/// <inheritdoc />
		public NullableAttribute(byte c) => NullableFlags = new[] { c };

		/// <inheritdoc />
		public NullableAttribute(byte[] c) => NullableFlags = c;
	}
}
