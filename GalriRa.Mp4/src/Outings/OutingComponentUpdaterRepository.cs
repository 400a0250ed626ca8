/*
 * Maps an outing file's major format version to the component updaters that apply to it. Version 4
 * gets the track type, lap event, total distance and thumbnail updaters; version 5 gets the
 * thumbnail and outing type updaters. The table is built once in the constructor from the injected
 * instances, so both versions share the same thumbnail updater object. Lookups only read the
 * table.
 */
using System.Collections.Generic;
using System.Linq;
using GalriRa.Mp4.v4.Outings;
using GalriRa.Mp4.v5.Outings;
using Qualefen.Extensions;

namespace GalriRa.Mp4.Outings
{
  public class OutingComponentUpdaterRepository : IOutingComponentUpdaterRepository
  {
    private IReadOnlyDictionary<int, IEnumerable<IOutingComponentUpdater>> m_outingComponentUpdaters;

    public OutingComponentUpdaterRepository(
      IOutingTrackTypeUpdater outingTrackTypeUpdater,
      IOutingLapEventUpdater outingLapEventUpdater,
      IOutingTotalDistancePropertyUpdater outingTotalDistancePropertyUpdater,
      IOutingThumbnailUpdater outingThumbnailUpdater,
      IOutingTypeUpdater outingTypeUpdater)
    {
      // Each of the five injected updaters is checked for null before the table is built, so a
      // missing dependency fails at construction and not later during enumeration.
      outingTrackTypeUpdater.ThrowIfNull(nameof(outingTrackTypeUpdater));
      outingLapEventUpdater.ThrowIfNull(nameof(outingLapEventUpdater));
      outingTotalDistancePropertyUpdater.ThrowIfNull(nameof(outingTotalDistancePropertyUpdater));
      outingThumbnailUpdater.ThrowIfNull(nameof(outingThumbnailUpdater));
      outingTypeUpdater.ThrowIfNull(nameof(outingTypeUpdater));

      m_outingComponentUpdaters = new Dictionary<int, IEnumerable<IOutingComponentUpdater>>
      {
        {
          4,
          new IOutingComponentUpdater[]
          {
            outingTrackTypeUpdater,
            outingLapEventUpdater,
            outingTotalDistancePropertyUpdater,
            outingThumbnailUpdater
          }
        },
        {
          5, new IOutingComponentUpdater[]
          {
            outingThumbnailUpdater,
            outingTypeUpdater
          }
        }
      };
    }

    /// <summary>
    /// A version without an entry, such as 3 or 6, yields an empty sequence rather than null or an
    /// exception, so callers can enumerate the result directly. Updaters come back in the order of
    /// their array.
    /// </summary>
    public IEnumerable<IOutingComponentUpdater> GetForMajorVersion(int majorVersion)
    {
      if (!m_outingComponentUpdaters.TryGetValue(majorVersion, out IEnumerable<IOutingComponentUpdater> updaters))
      {
        updaters = Enumerable.Empty<IOutingComponentUpdater>();
      }

      return updaters;
    }
  }
}
