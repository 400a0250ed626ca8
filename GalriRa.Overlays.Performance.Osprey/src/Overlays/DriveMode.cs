/*
 * Flags enum of drive modes. None is zero and every other member is a distinct single bit from 0x1
 * to 0x1000000, so values can be OR-ed together and tested with HasFlag. Note that
 * HasFlag(DriveMode.None) returns true for any value, because None has no bits.
 */
using System;

namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    [Flags]
    public enum DriveMode
    {
        None = 0,
        Tour = 0x1,
        Sport = 0x2,
        Track = 0x4,
        Winter = 0x8,
        Offroad = 0x10,
        Towhaul = 0x20,
        Hold = 0x40,
        Mountain = 0x80,
        Personal = 0x100,
        Custom = 0x200,
        Awd = 0x400,
        Economy = 0x800,

        Automatic = 0x1000,

        Ev = 0x2000,

        Gradebraking= 0x4000,
        Exhaustbrake = 0x8000,
        Activerevmatch= 0x10000,
        Twowd= 0x20000,
        Comfort= 0x40000,
        Startstopdisable= 0x80000,
        Crawl= 0x100000,
        Chargeplus   = 0x200000,
        Baja  =      0x400000,
        Maxpower    =0x800000,
        Boatramp=0x1000000

    }
}
