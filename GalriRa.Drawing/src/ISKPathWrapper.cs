/*
 * Exposes the SKPath held by a disposable path wrapper.
 */
using SkiaSharp;

using System;

namespace GalriRa.Drawing
{
	internal interface ISKPathWrapper : IDisposable
	{
		SKPath SKPath { get; }
	}
}
