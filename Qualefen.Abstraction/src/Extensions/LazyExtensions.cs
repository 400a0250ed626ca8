/*
 * Disposes a Lazy's value only when it was already created, so disposal never runs the factory
 * just to dispose its result; a null Lazy throws ArgumentNullException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Qualefen.Attributes;

namespace Qualefen.Extensions
{
    public static class LazyExtensions
    {
        public static void DisposeIfCreated<T>(this Lazy<T> lazy) where T : IDisposable
        {
            lazy.ThrowIfNull();

            if (lazy.IsValueCreated)
                lazy.Value.Dispose();
        }
    }
}
