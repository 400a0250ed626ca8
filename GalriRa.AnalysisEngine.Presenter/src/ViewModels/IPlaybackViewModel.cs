using Qualefen.Playback;
using Qualefen.Input;
using Qualefen.ViewModels;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels;

/// <summary>
/// Playback state and commands for the view. Position counts from the start of the section, and
/// RelativePosition counts from the start of the range. DriverController and DriverIsActive are
/// marked obsolete; code that reads or sets them gets compiler warnings. DriverController is null
/// when a real driver is set, and DriverIsActive applies only to the default driver.
/// </summary>
public interface IPlaybackViewModel : IAnalysisBaseViewModel
{
    /// <summary>
    /// Gets the playback controller.
    /// </summary>
    IPlaybackController PlaybackController { get; }

    /// <summary>
    /// Sets or gets the default driver. The value is `null` when a real driver is set.
    /// </summary>
    [Obsolete("Use VideoViewModel instead.")]
    IPlayable? DriverController { get; set; }

    /// <summary>
    /// Sets or gets a value indicating whether the `Driver` is active. Only applicable for the default driver.
    /// </summary>
    [Obsolete("Use VideoViewModel instead.")]
    bool DriverIsActive { get; set; }

    /// <summary>
    /// Sets or gets the amount of time that has passed since the beginning of a section.
    /// </summary>
    TimeSpan Position { get; set; }

    /// <summary>
    /// Sets or gets the amount of time that has passed since the beginning of a range.
    /// </summary>
    TimeSpan RelativePosition { get; set; }

    /// <summary>
    /// Gets the playback rate.
    /// </summary>
    PlaybackRate Rate { get; }

    /// <summary>
    /// Gets the duration of a session.
    /// </summary>
    TimeSpan Duration { get; }

    /// <summary>
    /// Gets a value indicating the playback state of the playback controller.
    /// </summary>
    PlaybackState State { get; }

    /// <summary>
    /// Gets the play command.
    /// </summary>
    ICommand PlayCommand { get; }

    /// <summary>
    /// Gets the stop command.
    /// </summary>
    ICommand StopCommand { get; }

    /// <summary>
    /// Gets the pause command.
    /// </summary>
    ICommand PauseCommand { get; }

    /// <summary>
    /// Gets the playOrPause command.
    /// </summary>
    ICommand PlayPauseCommand { get; }

    /// <summary>
    /// Gets the fast-forward command.
    /// </summary>
    ICommand FastForwardCommand { get; }

    /// <summary>
    /// Gets the rewind command.
    /// </summary>
    ICommand RewindCommand { get; }
}
