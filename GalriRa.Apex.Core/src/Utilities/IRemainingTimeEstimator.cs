/*
 * Turns progress values written into it into an optional remaining-time estimate, and its factory
 * takes an alpha that defaults to 0.05.
 */
using System;

namespace GalriRa.Apex.Core.Utilities;

public interface IRemainingTimeEstimator
{
    double Progress { set; }

    TimeSpan? EstimatedRemainingTime { get; }
}

public delegate IRemainingTimeEstimator RemainingTimeEstimatorFactory(double alpha = 0.05);
