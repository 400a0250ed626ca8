/*
 * Casts a public abstraction to its Skia-backed wrapper type and throws when some other
 * implementation was supplied.
 */
using Qualefen.Attributes;

using System;

namespace GalriRa.Drawing.Extensions
{
	public static class SKWrapperExtensions
	{
		internal static TWrapper ThrowIfMistyped<TWrapper, T>([ValidatedNotNull] this T value) where T : class where TWrapper : class
		{
			var maybeWrapper = value as TWrapper;
			// A null value also lands here and is reported as "null" in the message.
			if (maybeWrapper == null)
			{
				throw new ArgumentException($"The {typeof(T)} must be of type {typeof(TWrapper)} (but is {(value?.GetType().ToString() ?? "null")}).");
			}

			return maybeWrapper;
		}
	}
}
