using System;
using System.Collections.Generic;

using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.Services.LapEvents
{
  /// <summary>
  ///   Calculates the lap event times from beacon timestamps based upon <see cref="OutingTrackType.Circuit" />.
  /// </summary>
  /// <seealso cref="GalriRa.DataAccess.Services.LapEvents.ICircuitBeaconLapEventCalculator" />
  public class CircuitBeaconLapEventCalculator : ICircuitBeaconLapEventCalculator
  {
    /// <summary>
    ///  Initializes a new instance of the <see cref="CircuitBeaconLapEventCalculator" /> class.
    /// </summary>
    public CircuitBeaconLapEventCalculator()
    {
    }

    /// <inheritdoc />
    [Obsolete("Use TypeTag instead.")]
    public OutingTrackType TrackType => OutingTrackType.Circuit;

    /// <inheritdoc />
    public OutingTypeTag OutingTypeTag => (OutingTypeTag)"com.qualefen.outingtype.circuit";

    /// <inheritdoc />
    public string Noun => Resources.CircuitBeaconLapEventCalculator_Noun;

    /// <inheritdoc />
    /// <exception cref="System.ArgumentNullException"><c>beaconTimestamps</c> is <c>null</c>.</exception>
    public IEnumerable<(TimeSpan Start, TimeSpan End)> Calculate(IReadOnlyList<TimeSpan> beaconTimestamps)
    {
      // Because this is an iterator, this throw is deferred until the first MoveNext.
      if (beaconTimestamps == null)
      {
        throw new ArgumentNullException(nameof(beaconTimestamps));
      }

      // Each beacon closes one lap and opens the next. For example, [1s, 5s, 9s] gives (1,5),
      // (5,9) and (9,Max).
      var lastTime = TimeSpan.Zero;
      var isFirst = true;
      foreach (TimeSpan currentTime in beaconTimestamps)
      {
        if (!isFirst)
        {
          yield return (lastTime, currentTime);
        }

        lastTime = currentTime;
        isFirst = false;
      }

      // The last beacon always opens a lap that has no end. No beacons means no laps.
      if (!isFirst)
      {
        yield return (lastTime, TimeSpan.MaxValue);
      }
    }
  }
}
