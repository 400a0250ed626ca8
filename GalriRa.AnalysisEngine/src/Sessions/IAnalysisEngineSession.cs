/*
 * Exposes the analysis data provider that a session works with.
 */
using GalriRa.AnalysisEngine.Providers.Outing;
using GalriRa.AnalysisEngine.Tracks;
using GalriRa.Geo.Geodetics;
using GalriRa.Geo.Tracks;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Sessions;

public interface IAnalysisEngineSession
{
    IAnalysisDataProvider AnalysisDataProvider { get; }
}
