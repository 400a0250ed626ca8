/*
 * Pairs a fastest lap time with the fully loaded outing that set it.
 */
using GalriRa.DataAccess.Documents;

namespace GalriRa.DataAccess.LocalStorage.Records
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public readonly record struct TimedOuting(double Time, IOuting Outing);
}
