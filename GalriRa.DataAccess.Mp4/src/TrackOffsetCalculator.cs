/*
 * Turns an edit list into a track's start offset in seconds. A leading empty edit delays the
 * track, and the media time of the next entry moves it earlier. Both public overloads check their
 * header boxes and pass raw timescales to one private calculation.
 */
using System.Diagnostics.CodeAnalysis;
using GalriRa.DataAccess.Mp4.Boxes;
using Qualefen.Extensions;

namespace GalriRa.DataAccess.Mp4
{
    public class TrackOffsetCalculator : ITrackOffsetCalculator
    {
        public double Calculate(EditListBox? editListBox, MediaHeaderBox mediaHeaderBox, MovieHeaderBox movieHeaderBox)
        {
            mediaHeaderBox.ThrowIfNull(nameof(mediaHeaderBox));
            movieHeaderBox.ThrowIfNull(nameof(movieHeaderBox));

            return Calculate(editListBox, mediaHeaderBox.IntTimescale, movieHeaderBox.IntTimescale);
        }

        /// <summary>
        /// Without a movie header the presentation timescale is 0, so a leading empty edit is
        /// skipped but adds no delay.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public double Calculate(EditListBox? editListBox, MediaHeaderBox mediaHeaderBox)
        {
            mediaHeaderBox.ThrowIfNull(nameof(mediaHeaderBox));

            return Calculate(editListBox, mediaHeaderBox.IntTimescale, presentationTimescale: 0);
        }

        /// <summary>
        /// Reads only the first one or two entries, and gives 0 when there is no edit list or it
        /// has no entries. Example: an empty edit of 1200 at presentation timescale 600 adds 2.0,
        /// then MediaTime 1024 at media timescale 512 subtracts 2.0, giving 0.0.
        /// </summary>
        private static double Calculate(EditListBox? editListBox, uint mediaTimescale, uint presentationTimescale)
        {
            double offset = 0;

            if (editListBox != null)
            {
                var entries = editListBox.Entries;

                int i = 0;

                if (entries.Count > i)
                {
                    var entry = entries[i];

                    if (entry.IsEmptyEdit)
                    {
                        // A zero timescale is checked first, so the division never runs with 0 as
                        // the divisor.
                        if (presentationTimescale != 0)
                        {
                            offset = (double)entry.SegmentDuration / presentationTimescale;
                        }

                        i++;
                    }
                }

                if (entries.Count > i)
                {
                    var entry = entries[i];

                    if (entry.MediaTime != 0 &&
                        mediaTimescale != 0)
                    {
                        offset -= (double)entry.MediaTime / mediaTimescale;
                    }
                }
            }

            return offset;
        }
    }
}
