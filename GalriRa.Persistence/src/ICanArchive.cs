/*
 * Settable archive flag with an event raised when it changes.
 */
using Qualefen;
using System;

namespace GalriRa.Persistence
{
    public interface ICanArchive
    {
        bool Archived { get; set; }

        event EventHandler<ValueChangedEventArgs<bool>> ArchivedChanged;
    }
}
