/*
 * A read-only event with its group tag, source, severity, time offset, message and two raw byte
 * payloads.
 */
using System;
using System.Collections.Generic;
using GalriRa.DataAccess.Documents;

namespace GalriRa.AnalysisEngine.Providers.Events;

public interface IEvent
{
    string GroupTag { get; }
    IEventSource Source { get; }
    EventSeverity Severity { get; }
    TimeSpan Time { get; }
    string Message { get; }
    IReadOnlyList<byte> Information { get; }
    IReadOnlyList<byte> Data { get; }
}
