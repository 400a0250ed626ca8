/*
 * Map marker with an image and a settable GPS position and rotation. It has typed change events
 * for position and rotation alongside INotifyPropertyChanged.
 */
using GalriRa.Geo.Geodetics;
using System;
using System.ComponentModel;

namespace GalriRa.UI.Maps
{
    public interface IMarker
        : INotifyPropertyChanged
    {
        IMarkerImage Image { get; }

        IGpsPoint2D Position { get; set; }

        event EventHandler<IGpsPoint2D> PositionChanged;

        double Rotation { get; set; }

        event EventHandler<double> RotationChanged;
    }
}
