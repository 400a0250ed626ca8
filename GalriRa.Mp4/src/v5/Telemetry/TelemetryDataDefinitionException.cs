/*
 * Signals that a telemetry data definition broke one of its rules, optionally wrapping the
 * exception that caused it.
 */
using System;

namespace GalriRa.Mp4.v5.Telemetry
{
    public class TelemetryDataDefinitionException : Exception
    {
        public TelemetryDataDefinitionException(string message) : base(message)
        {
        }

        public TelemetryDataDefinitionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
