/*
 * Delegate that creates a tachometer-with-start-stop overlay from readDatum.
 */
namespace GalriRa.Overlays.Performance.Osprey.Overlays
{
    public delegate ITachoEngineStartStopOverlay TachoEngineStartStopOverlayFactory(bool readDatum);
}
