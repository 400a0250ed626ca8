/*
 * Computes a track's start offset from its edit list and media header. The current overload also
 * takes the movie header, and the one without it is marked obsolete.
 */
using GalriRa.DataAccess.Mp4.Boxes;
using System;

namespace GalriRa.DataAccess.Mp4
{
	public interface ITrackOffsetCalculator
	{
		[Obsolete("Use Calculate(EditListBox, MediaHeaderBox, MovieHeaderBox) instead.")]
		double Calculate(EditListBox editListBox, MediaHeaderBox mediaHeaderBox);

		double Calculate(
			EditListBox editListBox,
			MediaHeaderBox mediaHeaderBox,
			MovieHeaderBox movieHeaderBox);
	}
}
