using System;
using System.Collections.Generic;

using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.Services.LapEvents
{
  /// <summary>
  ///   Calculates the lap event times from beacon timestamps based upon <see cref="OutingTrackType.Autocross" />.
  /// </summary>
  /// <seealso cref="GalriRa.DataAccess.Services.LapEvents.IAutocrossBeaconLapEventCalculator" />
  public class AutocrossBeaconLapEventCalculator : IAutocrossBeaconLapEventCalculator
  {
    /// <summary>
    ///  Initializes a new instance of the <see cref="AutocrossBeaconLapEventCalculator" /> class.
    /// </summary>
    public AutocrossBeaconLapEventCalculator()
    {
    }

    /// <inheritdoc />
    [Obsolete("Use TypeTag instead.")]
    public OutingTrackType TrackType => OutingTrackType.Autocross;

    /// <inheritdoc />
    public OutingTypeTag OutingTypeTag => (OutingTypeTag)"com.qualefen.outingtype.autocross";

    /// <inheritdoc />
    public string Noun => Resources.AutocrossBeaconLapEventCalculator_Noun;

    /// <inheritdoc />
    /// <exception cref="System.ArgumentNullException"><c>beaconTimestamps</c> is <c>null</c>.</exception>
    public IEnumerable<(TimeSpan Start, TimeSpan End)> Calculate(IReadOnlyList<TimeSpan> beaconTimestamps)
    {
      // Because this is an iterator, the null check runs only when enumeration begins, not at the
      // call.
      if (beaconTimestamps == null)
      {
        throw new ArgumentNullException(nameof(beaconTimestamps));
      }

      // Beacons alternate start, finish, start, finish: each even-indexed stamp opens a run and
      // the next stamp closes it.
      var lastTime = TimeSpan.Zero;
      var isStartBeacon = true;
      foreach (TimeSpan currentTime in beaconTimestamps)
      {
        if (!isStartBeacon)
        {
          yield return (lastTime, currentTime);
        }

        lastTime = currentTime;
        isStartBeacon = !isStartBeacon;
      }

      // An odd count leaves the last run open, and it is reported with a MaxValue end. For
      // example, [1s, 5s, 9s] gives (1,5) and (9,Max).
      if (!isStartBeacon)
      {
        yield return (lastTime, TimeSpan.MaxValue);
      }
    }
  }
}
