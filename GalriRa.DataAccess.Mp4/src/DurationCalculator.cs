/*
 * Computes a movie's duration from the first mvhd box found anywhere under the root boxes, reading
 * it through the injected reader and dividing its duration by its timescale to get seconds. A
 * missing root, missing box or null read result yields TimeSpan.Zero.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using GalriRa.DataAccess.Mp4.Boxes.Readers;
using Qualefen.Extensions;
using Qualefen.IO;
using System;

namespace GalriRa.DataAccess.Mp4
{
    public class DurationCalculator : IDurationCalculator
    {
        private readonly IMovieHeaderBoxReader m_movieHeaderBoxReader;

        public DurationCalculator(IMovieHeaderBoxReader movieHeaderBoxReader)
        {
            m_movieHeaderBoxReader = movieHeaderBoxReader ?? throw new ArgumentNullException(nameof(movieHeaderBoxReader));
        }

        public TimeSpan Calculate(IMp4File mp4File, IStreamReader streamReader)
        {
            if (mp4File is null)
            {
                throw new ArgumentNullException(nameof(mp4File));
            }

            if (streamReader is null)
            {
                throw new ArgumentNullException(nameof(streamReader));
            }

            var movieDuration = TimeSpan.Zero;

            var root = mp4File.RootBoxes;
            if (root != null)
            {
                var movieBoxMetadata = root.GetRecursiveFirstOrDefault("mvhd");
                if (movieBoxMetadata != null)
                {
                    var movieHeaderBox = m_movieHeaderBoxReader.Read(movieBoxMetadata, streamReader);
                    // A zero timescale also yields zero, since dividing by it would give infinity
                    // or NaN, which TimeSpan.FromSeconds rejects.
                    if (movieHeaderBox != null && movieHeaderBox.Timescale != 0)
                    {
                        // Double division keeps fractions: duration 1001 at timescale 1000 gives
                        // 1.001 seconds, where integer division would give 1.
                        movieDuration = TimeSpan.FromSeconds((double)movieHeaderBox.Duration / movieHeaderBox.Timescale);
                    }
                }
            }

            return movieDuration;
        }
    }
}
