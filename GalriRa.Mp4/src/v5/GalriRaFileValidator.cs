/*
 * Finds six metadata boxes in an MP4 file: it walks root boxes, then "moov", then its "trak"
 * children, and in each track looks for an "adco" box holding "advi", "adop", "adud", "adcr",
 * "adcp" and "adeg". It returns true only when all six end up found, handing each back as an out
 * value.
 */
using System.Threading;
using GalriRa.DataAccess.Mp4;
using GalriRa.DataAccess.Mp4.Boxes;
using GalriRa.DataAccess.Mp4.Boxes.Metadata;
using Qualefen.Extensions;

namespace GalriRa.Mp4.v5
{
    public class GalriRaFileValidator : IGalriRaFileValidator
    {
        public bool Validate(
            IMp4File mp4File,
            out BoxMetadata? galriRaVersionInfoBoxMetadata,
            out BoxMetadata? outingPropertiesBoxMetadata,
            out BoxMetadata? unitsDatabaseBoxMetadata,
            out BoxMetadata? channelRatesBoxMetadata,
            out BoxMetadata? channelPropertiesBoxMetadata,
            out BoxMetadata? eventGroupsBoxMetadata,
            CancellationToken cancellationToken = default)
        {
            mp4File.ThrowIfNull(nameof(mp4File));

            // Out parameters must be assigned before any return, so the early returns below leave
            // every result null.
            galriRaVersionInfoBoxMetadata = null;
            outingPropertiesBoxMetadata = null;
            unitsDatabaseBoxMetadata = null;
            channelRatesBoxMetadata = null;
            channelPropertiesBoxMetadata = null;
            eventGroupsBoxMetadata = null;

            var boxes = mp4File.RootBoxes;
            if (boxes is null)
            {
                return false;
            }

            var movieBoxes = boxes.GetFirstOrDefault("moov");
            if (movieBoxes is null)
            {
                return false;
            }

            var movieBoxChildren = movieBoxes.Children;
            if (movieBoxChildren is null)
            {
                return false;
            }

            // The flag decides; trackBoxes is only read once the flag says "trak" entries exist.
            var (containsTrakChildren, trackBoxes) = movieBoxChildren.TryGet("trak");
            if (!containsTrakChildren)
            {
                return false;
            }

            var trackBoxesCount = trackBoxes.Count;
            // Tracks are visited from last to first; a track whose six lookups all succeed does
            // not end the loop, so a later-visited track with "adco" children overwrites those
            // results.
            for (var i = trackBoxesCount - 1; i >= 0; i--)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var trackBoxChildren = trackBoxes[i].Children;
                if (trackBoxChildren is null)
                {
                    continue;
                }

                // The search is recursive, so "adco" may sit at any depth under the track, not
                // only as a direct child.
                var userDataBox = trackBoxChildren.GetRecursiveFirstOrDefault("adco");
                if (userDataBox is null)
                {
                    continue;
                }

                var userDataBoxChildren = userDataBox.Children;
                if (userDataBoxChildren is null)
                {
                    continue;
                }

                // Lookups run in a fixed order and stop at the first missing box; values assigned
                // before the break keep their values, so on failure the out results can be partly
                // filled.
                galriRaVersionInfoBoxMetadata = userDataBoxChildren.GetFirstOrDefault("advi");
                if (galriRaVersionInfoBoxMetadata is null)
                {
                    break;
                }

                outingPropertiesBoxMetadata = userDataBoxChildren.GetFirstOrDefault("adop");
                if (outingPropertiesBoxMetadata is null)
                {
                    break;
                }

                unitsDatabaseBoxMetadata = userDataBoxChildren.GetFirstOrDefault("adud");
                if (unitsDatabaseBoxMetadata is null)
                {
                    break;
                }

                channelRatesBoxMetadata = userDataBoxChildren.GetFirstOrDefault("adcr");
                if (channelRatesBoxMetadata is null)
                {
                    break;
                }

                channelPropertiesBoxMetadata = userDataBoxChildren.GetFirstOrDefault("adcp");
                if (channelPropertiesBoxMetadata is null)
                {
                    break;
                }

                eventGroupsBoxMetadata = userDataBoxChildren.GetFirstOrDefault("adeg");
                if (eventGroupsBoxMetadata is null)
                {
                    break;
                }
            }

            // With three of six found, say, this yields false even though those three out values
            // are non-null.
            return galriRaVersionInfoBoxMetadata != null && outingPropertiesBoxMetadata != null &&
                   unitsDatabaseBoxMetadata != null && channelRatesBoxMetadata != null &&
                   channelPropertiesBoxMetadata != null && eventGroupsBoxMetadata != null;
        }
    }
}
