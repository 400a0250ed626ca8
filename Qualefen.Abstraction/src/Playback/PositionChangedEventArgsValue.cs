using Qualefen.Playback;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Qualefen.Playback
{
    /// <summary>
    /// Represents an event that is fired when the position is changed
    /// by an external input, such as a user using the video player controls.
    /// </summary>
    /// <param name="Position">Position.</param>
    /// <param name="ChangedAutonomously">Changed autonomously.</param>
    [ExcludeFromCodeCoverage]
    public readonly record struct PositionChangedEventArgsValue(TimeSpan Position, bool ChangedAutonomously);
}
