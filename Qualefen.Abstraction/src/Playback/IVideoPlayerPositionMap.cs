using System;
using System.Threading;
using System.Threading.Tasks;

namespace Qualefen.Playback {
	/// <summary>
	/// Represents a service for mapping data compatibility between video positions and player positions.
	/// </summary>
	public interface IVideoPlayerPositionMap {
		/// <summary>
		/// Converts the specified mobile video position to a compatible position for the player.
		/// </summary>
		/// <param name="videoPosition">The position of the video to be converted.</param>
		Task<TimeSpan> ConvertVideoPositionToPlayerPositionAsync(TimeSpan videoPosition, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Converts the specified mobile player position to a compatible position for the mobile video.
		/// </summary>
		/// <param name="playerPosition">The position of the player to be converted.</param>
		Task<TimeSpan> ConvertPlayerPositionToVideoPositionAsync(TimeSpan playerPosition, CancellationToken cancellationToken = default(CancellationToken));
	}
}
