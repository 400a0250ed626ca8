/*
 * Small capability interfaces that documents combine: version updating, an empty local-document
 * marker, notifiable name, favourite, description and flag values, and access to thumbnails.
 */
using Qualefen;
using Qualefen.Data;
using System;
using System.ComponentModel;

namespace GalriRa.Persistence.Documents
{
    public interface IUpdatableVersion
    {
        [Browsable(false)]
        void UpdateVersion(int version = 1);
    }


    public interface ILocalDocument
    {
    }

    public interface INameable
    {
        INotifiableValue<string> Name { get; }
    }

    public interface IFavouritable
    {
        INotifiableValue<bool> IsFavourite { get; }
    }

    public interface IHasThumbnails
    {
        IThumbnails Thumbnails { get; }
    }

    public interface IThumbnails
    {
        IThumbnail PngThumbnail { get; }

        IThumbnail SvgThumbnail { get; }
    }

    public interface IThumbnail
    {
        string FileName { get; }

        bool IsPersisted { get; }
    }

    /// <summary>
    /// The Enum constraint restricts Flags to enum types.
    /// </summary>
    public interface IFlaggable<T> where T : Enum
    {
        INotifiableValue<T> Flags { get; }
    }

    public interface IDescribable
    {
        INotifiableValue<string> Description { get; }
    }
}
