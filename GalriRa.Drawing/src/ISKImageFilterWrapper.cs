/*
 * Exposes the SKImageFilter behind an IImageFilter, with disposal handled by the wrapper.
 */
using SkiaSharp;

using System;

namespace GalriRa.Drawing
{
	internal interface ISKImageFilterWrapper : IImageFilter, IDisposable
	{
		SKImageFilter SKImageFilter { get; }
	}
}
