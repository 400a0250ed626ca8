/*
 * Declares the factory that builds a colour override record from two System.Drawing colours, the
 * outing colour first and the datum colour second.
 */
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Contexts.Repositories;
using GalriRa.AnalysisEngine.Presenter.Requesters;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.DataAccess.Documents;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public delegate IColorOverrideRecord ColorOverrideRecordFactory(System.Drawing.Color outingColor,
                                                                    System.Drawing.Color datumColor);
}
