namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    /// <summary>
    /// The states of the engine start/stop channel in which the engine speed is shown as stopped
    /// by start/stop. Only these members are read; the values are the implicit 0, 1 and 2.
    /// </summary>
    public enum RPMDisableReason
    {
        Enabled,
        IGNITIONOFFTHROTTLEONENGINERUNNING,
        OutBeforeStartSequenceComplete
    }
}
