using System;
using Qualefen.Extensions;
using Qualefen.IO;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.Mp4.v4.Boxes;

namespace GalriRa.Mp4.v4 {
    /// <summary>
    /// Defines a delegate used to create an instance of <see cref="IGalriRaV4File"/>.
    /// </summary>
    public delegate IGalriRaV4File GalriRaV4FileFactory(TimeSpan duration, IMp4File mp4File, Track track, SampleContainerBox sampleContainerBox);
}
