/*
 * Maps each playback rate to the signed multiplier applied to time: negative values play backward,
 * and magnitudes run from 0.5 to 8.
 */
using Qualefen.Attributes;
using Qualefen.Exceptions;
using Qualefen.Playback;

namespace Qualefen.Extensions
{
    public static class PlaybackRateExtensions
    {
        public static double ToTimeFactor(this PlaybackRate rate)
        {
            switch (rate)
            {
                case PlaybackRate.BackEightTimes:
                    return -8.0;
                case PlaybackRate.BackFourTimes:
                    return -4.0;
                case PlaybackRate.BackTwoTimes:
                    return -2.0;
                case PlaybackRate.BackRealtime:
                    return -1.0;
                case PlaybackRate.BackHalf:
                    return -0.5;
                case PlaybackRate.ForwardHalf:
                    return 0.5;
                case PlaybackRate.ForwardRealtime:
                    return 1.0;
                case PlaybackRate.ForwardTwoTimes:
                    return 2.0;
                case PlaybackRate.ForwardFourTimes:
                    return 4.0;
                case PlaybackRate.ForwardEightTimes:
                    return 8.0;
                default:
                    // Any value without a case, including an integer cast to PlaybackRate, throws
                    // UnexpectedEnumValueException with its numeric value, so a new PlaybackRate
                    // member needs a case here.
                    throw new UnexpectedEnumValueException(nameof(rate), (int)rate, typeof(PlaybackRate));
            }
        }
    }
}
