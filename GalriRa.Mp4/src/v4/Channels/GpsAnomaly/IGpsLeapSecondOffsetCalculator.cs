/*
 * Contract that computes one TimeSpan offset for a given outing.
 */
using System;
using GalriRa.DataAccess.Documents;

namespace GalriRa.Mp4.v4.Channels.GpsAnomaly;

public interface IGpsLeapSecondOffsetCalculator
{
    TimeSpan CalculateOffset(IOuting outing);
}
