/*
 * Keeps a slider's value, in milliseconds, in step with a playback controller set through a
 * bindable property, and turns user moves into seeks. Controller position and range events go
 * through the dispatcher to UpdateRangeAndPosition, which resizes Minimum and Maximum and records
 * the position without seeking. User changes go through Slider_ValueChanged to UpdatePosition,
 * which does seek. Each programmatic write to Value or the bounds detaches the change handler
 * first, so it cannot echo back as a seek. Starting a drag pauses a playing controller and
 * completing it resumes playback, and swapping controllers mid-drag carries that pause across.
 */
using System.Diagnostics.CodeAnalysis;
using Qualefen;
using Qualefen.Data;
using Qualefen.Extensions;
using Qualefen.Playback;
using Qualefen.Threading;
using Microsoft.Maui.Controls;
using SliderClass = Microsoft.Maui.Controls.Slider;

namespace GalriRa.UI.Controls;

public class PlaybackSlider : SliderClass, IDisposable
{
    /// <summary>
    /// Fraction of the slider span a user move must exceed to count as a seek. For a 0–60000 span,
    /// moves of 600 ms or less from the current position are ignored unless they land exactly on
    /// either end.
    /// </summary>
    private const double s_triggerFraction = 0.01;

    private readonly TimeRangeFactory m_timeRangeFactory;

    private readonly IDispatcher m_dispatcher;

    /// <summary>
    /// Last range applied. It is compared by value so that an equal range does not reset the
    /// bounds.
    /// </summary>
    private ITimeRange? m_range;

    /// <summary>
    /// True between drag start and drag completion. It is read when the controller is swapped so
    /// that a drag in progress carries over.
    /// </summary>
    private bool m_dragging;

    /// <summary>
    /// Records whether the drag itself paused the controller, so Play only undoes a pause caused by
    /// dragging.
    /// </summary>
    private bool m_draggingWhilePlaying;

    /// <summary>
    /// Set by Dispose. It stops PlaybackControllerChanged from hooking any controller afterwards.
    /// </summary>
    private volatile bool m_isDisposed;

    [ExcludeFromCodeCoverage]
    public PlaybackSlider()
        : this(DependencyService.Resolve<TimeRangeFactory>(), DependencyService.Resolve<IDispatcher>())
    {
    }

    /// <summary>
    /// Starts at MaxValue so the first UpdatePosition call always sees a change and writes the
    /// slider value.
    /// </summary>
    private TimeSpan m_position = TimeSpan.MaxValue;

    internal PlaybackSlider(TimeRangeFactory timeRangeFactory, IDispatcher dispatcher)
    {
        m_timeRangeFactory = timeRangeFactory.ThrowIfNull(nameof(timeRangeFactory));
        m_dispatcher = dispatcher.ThrowIfNull(nameof(dispatcher));

        // These handlers are removed again in Dispose.
        ValueChanged += Slider_ValueChanged;
        DragStarted += Slider_DragStarted;
        DragCompleted += Slider_DragCompleted;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !m_isDisposed)
        {
            // Cleared while not yet marked disposed, so the change handler still unhooks the
            // controller's events.
            PlaybackController = null;

            m_isDisposed = true;

            ValueChanged -= Slider_ValueChanged;
            DragStarted -= Slider_DragStarted;
            DragCompleted -= Slider_DragCompleted;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public IPlaybackController? PlaybackController
    {
        get
        {
            return (IPlaybackController?)GetValue(PlaybackControllerProperty);
        }
        set
        {
            SetValue(PlaybackControllerProperty, value);
        }
    }

    /// <summary>
    /// Equal positions do nothing, so a repeated value never causes a repeated seek. Seek is issued
    /// only when updatePlaybackController is true, which holds for user moves but not for positions
    /// reported by the controller.
    /// </summary>
    private void UpdatePosition(TimeSpan value, bool updatePlaybackController = true)
    {
        if (m_position != value)
        {
            m_position = value;

            // Update the UI - but prevent the events from firing during this update
            UpdateSliderValue(value);

            if (updatePlaybackController)
            {
                PlaybackController?.Seek(value);
            }
        }
    }

    /// <summary>
    /// Writes Value with the change handler detached so the write is not taken as a user seek. The
    /// finally block re-attaches the handler even if setting Value throws.
    /// </summary>
    private void UpdateSliderValue(TimeSpan newValue)
    {
        ValueChanged -= Slider_ValueChanged;
        try
        {
            Value = ConvertToSliderValue(newValue);
        }
        finally
        {
            ValueChanged += Slider_ValueChanged;
        }
    }

    internal void Slider_ValueChanged(object? sender, ValueChangedEventArgs e)
    {
        // A move seeks when it lands exactly on Minimum or Maximum, or when it differs from the
        // stored position by more than 1% of the span. Smaller moves only move the thumb and leave
        // the stored position unchanged.
        if (e.NewValue == Minimum || e.NewValue == Maximum || System.Math.Abs(e.NewValue - ConvertToSliderValue(m_position)) > s_triggerFraction * (Maximum - Minimum))
        {
            UpdatePosition(TimeSpan.FromMilliseconds(e.NewValue));
        }
    }

    private void PlaybackController_PositionChanged(object? sender, ValueEventArgs<PositionChangedEventArgsValue> e)
    {
        DispatchUpdateRangeAndPosition();
    }

    private void PlaybackController_RangeChanged(object? sender, ValueEventArgs<ITimeRange> e)
    {
        DispatchUpdateRangeAndPosition();
    }

    private void DispatchUpdateRangeAndPosition()
    {
        // Reads Range and Position from whichever controller is current when the callback runs,
        // not from the event arguments. This uses the latest values and does nothing if the
        // controller was cleared in the meantime.
        m_dispatcher.CallOrInvoke(() =>
        {
            var controller = PlaybackController;
            if (controller is not null)
            {
                UpdateRangeAndPosition(controller.Range, controller.Position);
            }
        });
    }

    private void ResetRangeAndPosition()
    {
        // Uses a one-tick range because a zero-length range would give equal bounds and be
        // skipped. One tick is 0.0001 ms, so the slider becomes 0–0.0001 with position 0.
        UpdateRangeAndPosition(m_timeRangeFactory(TimeSpan.Zero, TimeSpan.FromTicks(1)), TimeSpan.Zero);
    }

    /// <summary>
    /// A range whose ends convert to the same value is stored in m_range but returns before the
    /// bounds or position are touched. Reversed ends are swapped.
    /// </summary>
    private void UpdateRangeAndPosition(ITimeRange? newRange, TimeSpan newPosition)
    {
        // Do a comparison on value equality only
        // We don't want to trigger range change events when the same range is just instantiated...
        if (!newRange.Equals(m_range))
        {
            m_range = newRange;
            var sliderMin = ConvertToSliderValue(newRange.Start);
            var sliderMax = ConvertToSliderValue(newRange.End);
            if (sliderMin == sliderMax)
            {
                return;
            }

            if (sliderMin > sliderMax)
            {
                (sliderMin, sliderMax) = (sliderMax, sliderMin);
            }

            ValueChanged -= Slider_ValueChanged;
            try
            {
                // At this point both values are OK but if one falls outside the old min/max then the slider may throw an exception
                // when we try to set it because the min is not less than the max anymore or the max is not greater than the min
                // so we set one property first which will guarantee that the min/max will be in the correct order
                if (sliderMax >= Maximum)
                {
                    Maximum = sliderMax;
                    Minimum = sliderMin;
                }
                else
                {
                    Minimum = sliderMin;
                    Maximum = sliderMax;
                }

                // If the kept Value sits exactly on the new maximum or minimum, it is replaced by
                // NextDown or NextUp of itself while the handler is still detached, so no seek
                // results.
                var oldValue = Value;
                if (oldValue == sliderMax)
                {
                    Value = Qualefen.Data.Math.NextDown(oldValue);
                }
                else if (oldValue == sliderMin)
                {
                    Value = Qualefen.Data.Math.NextUp(oldValue);
                }
            }
            finally
            {
                ValueChanged += Slider_ValueChanged;
            }
        }

        // Runs even when the range is unchanged. Passing false keeps controller-reported positions
        // from being sent back as seeks.
        UpdatePosition(newPosition, updatePlaybackController: false);
    }

    internal void Slider_DragStarted(object? sender, EventArgs e)
    {
        StartDragging(PlaybackController);
    }

    /// <summary>
    /// Pauses only a controller that is Playing, and remembers doing so so that StopDragging can
    /// resume it.
    /// </summary>
    private void StartDragging(IPlaybackController? playbackController)
    {
        m_dragging = true;

        if (playbackController != null)
        {
            m_draggingWhilePlaying = playbackController.State == PlaybackState.Playing;
            if (m_draggingWhilePlaying)
            {
                playbackController.Pause();
            }
        }
    }

    internal void Slider_DragCompleted(object? sender, EventArgs e)
    {
        StopDragging(PlaybackController);
    }

    /// <summary>
    /// Resumes only when StartDragging paused the controller. The flag is then cleared so the next
    /// drag starts fresh.
    /// </summary>
    private void StopDragging(IPlaybackController? playbackController)
    {
        m_dragging = false;

        if (playbackController != null && m_draggingWhilePlaying)
        {
            playbackController.Play();
        }

        m_draggingWhilePlaying = false;
    }

    /// <summary>
    /// Ignored after disposal. The old controller is unhooked, the slider is reset to the one-tick
    /// range, and a drag on that controller is ended, which resumes it if the drag paused it. If a
    /// drag was in progress, it is restarted on the new controller before that controller's events
    /// are hooked and its range and position loaded.
    /// </summary>
    private void PlaybackControllerChanged(IPlaybackController? oldController, IPlaybackController? newController)
    {
        if (m_isDisposed)
        {
            return;
        }

        // Captured before StopDragging clears m_dragging, so the drag can be restarted on the new
        // controller.
        var oldDragging = m_dragging;

        if (oldController is not null)
        {
            oldController.PositionChanged -= PlaybackController_PositionChanged;
            oldController.RangeChanged -= PlaybackController_RangeChanged;

            ResetRangeAndPosition();

            if (oldDragging)
            {
                StopDragging(oldController);
            }
        }

        if (newController is not null)
        {
            if (oldDragging)
            {
                StartDragging(newController);
            }

            newController.PositionChanged += PlaybackController_PositionChanged;
            newController.RangeChanged += PlaybackController_RangeChanged;

            UpdateRangeAndPosition(newController.Range, newController.Position);
        }
    }

    /// <summary>
    /// Slider units are fractional milliseconds: 1.5 s gives 1500, and one tick gives 0.0001.
    /// </summary>
    private static double ConvertToSliderValue(TimeSpan position)
    {
        return position.TotalMilliseconds;
    }

    /// <summary>
    /// One-way bindable property whose change callback rewires the slider to the new controller.
    /// </summary>
    public static readonly BindableProperty PlaybackControllerProperty = BindableProperty.Create(
        nameof(PlaybackController), typeof(IPlaybackController), typeof(PlaybackSlider), null, BindingMode.OneWay,
        propertyChanged: (obj, oldValue, newValue) => ((PlaybackSlider)obj).PlaybackControllerChanged((IPlaybackController?)oldValue, (IPlaybackController?)newValue));
}
