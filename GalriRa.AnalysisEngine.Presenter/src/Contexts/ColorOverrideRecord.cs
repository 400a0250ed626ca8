/*
 * Immutable pair of colours, one for an outing and one for a datum, both set once in the
 * constructor.
 */
using System.Drawing;

namespace GalriRa.AnalysisEngine.Presenter.Contexts
{
    public class ColorOverrideRecord : IColorOverrideRecord
    {
        public ColorOverrideRecord(Color outingColor, Color datumColor)
        {
            OutingColor = outingColor;
            DatumColor = datumColor;
        }

        public Color OutingColor { get; }
        public Color DatumColor { get; }
    }
}
