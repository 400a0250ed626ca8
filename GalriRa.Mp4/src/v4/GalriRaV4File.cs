/*
 * A version 4 recording file that passes its duration, MP4 file, track and sample container box to
 * the shared base, tagged with the V4 version.
 */
namespace GalriRa.Mp4.v4
{
    using System;
    using GalriRa.DataAccess.Mp4;
    using GalriRa.Mp4.v4.Boxes;

    public class GalriRaV4File : GalriRaFile<SampleContainerBox>, IGalriRaV4File
    {
        public GalriRaV4File(TimeSpan duration, IMp4File mp4File, Track track, SampleContainerBox sampleContainerBox)
            : base(duration, mp4File, track, GalriRaFileVersions.V4, sampleContainerBox)
        {
        }
    }
}
