using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Qualefen.Playback {
	/// <summary>
	/// Represents a player that can be enslaved to other players.
	/// </summary>
	public interface IPlayable : IDisposable {
		/// <summary>
		/// Gets a list of supported playback rates.
		/// </summary>
		IEnumerable<PlaybackRate> SupportedRates {
			// Only these rates should be assigned to Rate.
			get;
		}

		/// <summary>
		/// Gets the current position of the video.
		/// </summary>
		TimeSpan Position {
			get;
		}
		/// <summary>
		/// Occurs when the position changes.
		/// </summary>
		event EventHandler<ValueEventArgs<PositionChangedEventArgsValue>> PositionChanged;

		/// <summary>
		/// Gets the duration of the video.
		/// </summary>
		/// <value>
		/// The duration or <see cref="TimeSpan.Zero"/> if the duration is not known.
		/// </value>
		TimeSpan Duration {
			get;
		}

		/// <summary>
		/// Gets the playback state of the stream.
		/// </summary>
		PlaybackState State {
			get;
		}
		/// <summary>
		/// Occurs when the <see cref="State"/> property value changes.
		/// </summary>
		event EventHandler<ValueEventArgs<PlaybackState>> StateChanged;

		/// <summary>
		/// Gets a value indicating the actual playback rate of the media.
		/// </summary>
		PlaybackRate Rate {
			// Setting Rate raises RateChanged.
			get;
			set;
		}
		/// <summary>
		/// Occurs when the PlaybackRate property value changes.
		/// </summary>
		event EventHandler<ValueEventArgs<PlaybackRate>> RateChanged;

		/// <summary>
		/// Requests to play the current video.
		/// </summary>
		void Play();

		/// <summary>
		/// Requests to pause the current video.
		/// </summary>
		void Pause();

		/// <summary>
		/// Pause at the specified time.
		/// </summary>
		/// <param name="targetTime">The specified time to pause.</param>
		void Pause(TimeSpan targetTime);

		/// <summary>
		/// Requests to stop the current video.
		/// </summary>
		void Stop();

		/// <summary>
		/// Requests to seek the current video to the specified time without blocking the calling thread.
		/// </summary>
		/// <param name="time">The time to which to seek.</param>
		void Seek(TimeSpan time);

		/// <summary>
		/// Requests to seek the current video to the specified time and waits until finished.
		/// </summary>
		/// <param name="time">The time to which to seek.</param>
		Task SeekAsync(TimeSpan time);

		/// <summary>
		/// Requests to seek the current video forward or backward by the specified amount.
		/// </summary>
		/// <param name="time">The time to which to step.</param>
		void Step(TimeSpan time);

		/// <summary>
		/// Work to update any common state across all playables before performing some action.
		/// This prevents unwanted recursive updates. Any 'work' done within this method will
		/// not cause recursion.
		/// </summary>
		void UpdateAndRun(Action work);
	}
}
