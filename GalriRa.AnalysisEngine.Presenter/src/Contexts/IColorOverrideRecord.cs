/*
 * Holds a pair of colours, one for the outing and one for the datum, as built by
 * ColorOverrideRecordFactory.
 */
using System.Drawing;
using GalriRa.AnalysisEngine.Providers.Statistics;
using GalriRa.AnalysisEngine.Presenter.Tracks;
using GalriRa.Tags.Schema;
using Qualefen.Data;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public interface IColorOverrideRecord
    {
        Color OutingColor { get; }
        Color DatumColor { get; }
    }
}
