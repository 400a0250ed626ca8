/*
 * Declares an empty sealed attribute class with default usage and no members.
 */
using System;

namespace System.Runtime.CompilerServices
{
    sealed class IsReadOnlyAttribute : Attribute
    {
    }
}
