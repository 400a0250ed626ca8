using System.Runtime.CompilerServices;
using GalriRa.Tags.Schema;
using Qualefen;
using Qualefen.Extensions;
using Qualefen.Services;

namespace GalriRa.AnalysisEngine.MathEvents;

public class ThresholdDetector : IThresholdDetector
{
    private static readonly Comparison<(double threshold, string tag)> s_thresholdComparison
         = (x, y) => x.threshold.CompareTo(y.threshold);
    private static readonly Comparison<(double threshold, string tag)> s_reverseThresholdComparison
         = (x, y) => -x.threshold.CompareTo(y.threshold);

    private static readonly HeterogeneousComparison<(double threshold, string tag), double>
        s_thresholdComparisonVsValue = new((x, y) => x.threshold.CompareTo(y));
    private static readonly HeterogeneousComparison<(double threshold, string tag), double>
         s_reverseThresholdComparisonVsValue = new((x, y) => -x.threshold.CompareTo(y));

    private readonly IReadOnlyList<(double threshold, string? tag)> m_upThresholds;
    private readonly IReadOnlyList<(double threshold, string? tag)> m_downThresholds;

    public ThresholdDetector(IEnumerable<(double threshold, string? tag)> upThresholds,
                             IEnumerable<(double threshold, string? tag)> downThresholds,
                             double? activationThresholdValue = null,
                             string? activationTag = null, string? deactivationTag = null)
    {
        if (upThresholds is null) throw new ArgumentNullException(nameof(upThresholds));
        if (downThresholds is null) throw new ArgumentNullException(nameof(downThresholds));

        //If an activation threshold is set
        if (activationThresholdValue.HasValue)
        {
            var thresholdValue = activationThresholdValue.GetValueOrDefault();
            //Add the up threshold slightly higher than the activation threshold
            upThresholds = upThresholds.Prepend((Qualefen.Data.Math.NextUp(thresholdValue), activationTag));
            downThresholds = downThresholds.Append((thresholdValue, deactivationTag));
        }

        //Add new thresholds for infinity
        upThresholds = upThresholds.Append((double.PositiveInfinity, default(string)));
        downThresholds = downThresholds.Append((double.NegativeInfinity, default(string)));


        m_upThresholds = upThresholds.ToList();
        m_downThresholds = downThresholds.ToList();


        //Exception if thresholds are not ordered
        if (!m_upThresholds.Ordered(s_thresholdComparison) ||
             !m_downThresholds.Ordered(s_reverseThresholdComparison))
        {
            throw new ArgumentException("Thresholds must be in order.");
        }
    }


    public async IAsyncEnumerable<(TimeSpan time, string? tag)> DetectAsync(
    IAsyncEnumerable<(TimeSpan time, double value)> data,
    [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        if (data is null) throw new ArgumentNullException(nameof(data));

        bool startedWithNan = false;//Whether the math channel started with NaN
        bool? prevGoingUp = null;//Whether the value is going up or down
        IReadOnlyList<(double threshold, string? tag)>? thresholds = default;
        int thresholdIndex = 0;
        (double threshold, string? tag) prevThreshold = default;

        TimeSpan prevTime = TimeSpan.Zero;
        double prevValue = double.NaN;

        //For each sample


        await foreach (var (time, value) in data.WithCancellation(cancellationToken).ConfigureAwait(false))
        {

            /*##################################
            Check if current points is NaN
            ####################################*/
            if (double.IsNaN(value))
            {
                //If there was a NaN then threshold could be skipped after the NaNs and therfore need to be triggered
                startedWithNan = true;
                prevTime = time;
                prevValue = value;
                continue;
            }


            /*##################################
            Check if current or previos point is exactly on threshold
            ####################################*/
            if (!double.IsNaN(prevValue) && value != prevValue)
            {
                bool newGoingUp = value > prevValue;
                //Check if this is the first sample
                if (prevGoingUp != newGoingUp)
                {
                    prevGoingUp = newGoingUp;

                    //Reset to initial threshold
                    if (newGoingUp)
                    {
                        thresholds = m_upThresholds;

                        var index = thresholds.BinarySearchFirst(prevValue, s_thresholdComparisonVsValue);
                        thresholdIndex = index >= 0 ? index : ~index;
                        prevThreshold = thresholds[thresholdIndex];
                    }
                    else
                    {
                        thresholds = m_downThresholds;
                        var index = thresholds.BinarySearchFirst(prevValue, s_reverseThresholdComparisonVsValue);
                        thresholdIndex = index >= 0 ? index : ~index;
                        prevThreshold = thresholds[thresholdIndex];
                    }
                    startedWithNan = false;
                }

                /*##################################
                Loop until go until right threshold
                ####################################*/
                while (newGoingUp ? value >= prevThreshold.threshold : value <= prevThreshold.threshold)
                {
                    if (startedWithNan)
                    {
                        //if there was a NaN then this threshold could be skipped after nans and needs to be triggered
                        if (newGoingUp ? prevValue <= prevThreshold.threshold : prevValue >= prevThreshold.threshold)
                        {
                            //inpterpolate time and give to the threshold
                            var interpolatedTime = InterpolateTime(prevTime, prevValue, time, value, prevThreshold.threshold);
                            yield return (interpolatedTime, prevThreshold.tag);

                            //go to next threshold
                            prevThreshold = thresholds![++thresholdIndex];
                        }
                        else
                        {
                            //then go to next threshold
                            prevThreshold = thresholds![++thresholdIndex];
                            continue;
                        }
                    }
                    else
                    {
                        //inpterpolate time and give to the threshold
                        var interpolatedTime = InterpolateTime(prevTime, prevValue, time, value, prevThreshold.threshold);
                        yield return (interpolatedTime, prevThreshold.tag);

                        //go to next threshold
                        prevThreshold = thresholds![++thresholdIndex];
                    }
                    startedWithNan = false;
                }

            }

            prevTime = time;
            prevValue = value;
        }

    }

    private static double ConvertValue(UnitTag valueUnitTag, double value, UnitTag dataUnitTag, IUnitsDatabaseService unitsDatabaseService)
    {
        if (unitsDatabaseService is null) throw new ArgumentNullException(nameof(unitsDatabaseService));
        return unitsDatabaseService.Convert(value, valueUnitTag, dataUnitTag);
    }

    private static IEnumerable<(double threshold, string? tag)> ConvertValues(IEnumerable<(UnitTag unitTag, double threshold, string? tag)> thresholds, UnitTag dataUnitTag, IUnitsDatabaseService unitsDatabaseService)
    {
        return thresholds.Select(threshold => (ConvertValue(threshold.unitTag, threshold.threshold, dataUnitTag, unitsDatabaseService), threshold.tag));
    }


    private static TimeSpan InterpolateTime(TimeSpan prevTime, double prevValue, TimeSpan nextTime, double nextValue, double value)
    {
        var undividedInterpolatedTime = (value - prevValue) / (nextValue - prevValue);
        return prevTime + TimeSpan.FromTicks((long)(undividedInterpolatedTime * (nextTime - prevTime).Ticks));

    }
}
