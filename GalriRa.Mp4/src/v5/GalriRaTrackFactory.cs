/*
 * Delegate that builds a track from its track header box and media box.
 */
using GalriRa.Mp4.v5.Boxes;

namespace GalriRa.Mp4.v5;

public delegate IGalriRaTrack GalriRaTrackFactory(TrackHeaderBox trackHeaderBox, MediaBox mediaBox);
