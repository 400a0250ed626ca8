/*
 * Disposable scope that supplies an overlay layout container factory for each overlay group tag,
 * along with a video overlayer.
 */
using System;
using GalriRa.Overlays;
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Tags.Overlays.Schema;

namespace GalriRa.Apex.Core.Overlays;

public interface IOverlayScope : IDisposable
{
    IOverlayLayoutContainerFactory GetContainerFactory(OverlayGroupTag overlayGroupTag);
    IVideoOverlayer GetVideoOverlayer();
}
