namespace GalriRa.Mp4.v5.Telemetry
{
    /// <summary>
    /// Builds a telemetry definition from the contents of a GalriRaBox.
    /// </summary>
    public delegate ITelemetryDataDefinition TelemetryDataDefinitionFromGalriRaBoxFactory(GalriRaBox galriRaBox);
}
