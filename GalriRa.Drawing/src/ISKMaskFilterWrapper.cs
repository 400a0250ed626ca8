/*
 * Exposes the SKMaskFilter behind an IMaskFilter, with disposal handled by the wrapper.
 */
using SkiaSharp;

using System;

namespace GalriRa.Drawing
{
	internal interface ISKMaskFilterWrapper : IMaskFilter, IDisposable
	{
		SKMaskFilter SKMaskFilter { get; }
	}
}
