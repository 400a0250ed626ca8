using System;
using GalriRa.DataAccess.Mp4;
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

/// <summary>
/// Combines the parsed MP4 file, its track and the GalriRa box with the recording duration.
/// </summary>
public delegate IGalriRaV5File GalriRaV5FileFactory(
    TimeSpan duration, 
    IMp4File mp4File, 
    DataAccess.Mp4.Track track, 
    GalriRaBox galriRaBox);
