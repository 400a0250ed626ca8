/*
 * Bit flags for a track's state and permissions. All sets each of the nine defined bits, so it
 * equals 511. NewUser combines New and User, giving 3.
 */
namespace GalriRa.Geo.Tracks
{
    using System;

    [Flags]
    public enum TrackFlags
    {
        None = 0,
        New = 1 << 0,
        User = 1 << 1,
        Official = 1 << 2,
        Enabled = 1 << 3,
        Visible = 1 << 4,
        CanModify = 1 << 5,
        CanDelete = 1 << 6,
        IsPersisted = 1 << 7,
        HasBeenActive = 1 << 8,
        All = New | User | Official | Enabled | Visible | CanModify | CanDelete | IsPersisted | HasBeenActive,

        NewUser = New | User
    }
}
