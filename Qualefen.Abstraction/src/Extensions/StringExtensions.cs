/*
 * Argument guard that returns the string unchanged for chaining, and throws ArgumentException
 * named after the caller's argument expression if it is null, empty or whitespace.
 */
using System;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
    public static class StringExtensions
    {
        public static string ThrowIfNullOrWhiteSpace([ValidatedNotNull] this string value,
                [CallerArgumentExpression("value")] string variableName = "")
        {
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Must not be null, empty or whitespace.", variableName);

            return value;
        }
    }
}
