/*
 * Track marker that raises change notifications and carries a binding context. It has border and
 * fill colors, a border width, a size and a GPS position, and it is drawn onto a canvas at a
 * separate Cartesian point.
 */
using GalriRa.Drawing;
using GalriRa.Geo.Geodetics;
using Microsoft.Maui.Graphics;
using System.ComponentModel;

namespace GalriRa.UI.Controls.MultiTrackSegment.Markers;

public interface IConfigurableMarker : INotifyPropertyChanged, IHasBindingContext
{
    Color MarkerBorderColor { get; set; }
    float MarkerBorderWidth { get; set; }
    Color MarkerFillColor { get; set; }
    IGpsPoint MarkerPosition { get; set; }
    double MarkerSize { get; set; }

    void DrawMarker(GalriRa.Drawing.ICanvas canvas, CartesianPoint markerPosition);
}
