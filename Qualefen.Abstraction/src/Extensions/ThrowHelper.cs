/*
 * Returns a value unchanged, or throws ArgumentNullException named after the caller's argument
 * expression when it is null, for reference and nullable types alike.
 */
using System;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
    public static class ThrowHelper
    {
        public static T ThrowIfNull<T>([ValidatedNotNull] this T value,
                [ValidatedNotNull] [CallerArgumentExpression("value")] string variableName = "")
        {
            if (value is null)
                throw new ArgumentNullException(variableName);

            return value;
        }
    }
}
