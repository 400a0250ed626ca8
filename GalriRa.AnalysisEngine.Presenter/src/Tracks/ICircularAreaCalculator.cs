/*
 * Calculates a CircularArea either from an outing or from a track.
 */
using GalriRa.DataAccess.Documents;
using GalriRa.Geo.Maps;
using GalriRa.Geo.Tracks;

namespace GalriRa.AnalysisEngine.Presenter.Tracks;

public interface ICircularAreaCalculator
{
	CircularArea Calculate(IOuting outing);
	CircularArea Calculate(ITrack track);
}
