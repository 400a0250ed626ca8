/*
 * A module-only internal attribute that stores its constructor's integer argument in Version.
 */
using Microsoft.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
	internal sealed partial class RefSafetyRulesAttribute : Attribute
	{
		public RefSafetyRulesAttribute(int c) => Version = c;
	}
}
