/*
 * Declares an empty internal sealed attribute in the compiler services namespace.
 */
namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
