/*
 * Pairs a fastest lap time with the id of the outing holding it.
 */
using System;

namespace GalriRa.DataAccess.LocalStorage.Records
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public readonly record struct TimedOutingId(double Time, Guid OutingId);
}
