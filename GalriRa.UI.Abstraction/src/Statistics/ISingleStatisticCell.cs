/*
 * Statistic cell holding one measurement, with highlight and busy flags, property change
 * notification, and a ValueChanged event that carries an IMeasurement.
 */
using Qualefen.Data;
using System;
using System.ComponentModel;

namespace GalriRa.UI.Statistics
{
    public interface ISingleStatisticCell
        : IStatisticCell, INotifyPropertyChanged
    {
        bool IsHighlighted { get; set; }

        IMeasurement Value { get; set; }

        bool IsBusy { get; set; }

        event EventHandler<IMeasurement> ValueChanged;
    }
}
