namespace GalriRa.DataAccess.Services.LapEvents
{
    /// <summary>
    /// Laps of a circuit: each beacon ends one lap and starts the next.
    /// </summary>
    public interface ICircuitBeaconLapEventCalculator : ILapEventCalculator
    {
    }

    /// <summary>
    /// Runs of an autocross course, from a start beacon to a finish beacon.
    /// </summary>
    public interface IAutocrossBeaconLapEventCalculator : ILapEventCalculator
    {
    }
}
