/*
 * Fixes the odometer text color to white and passes the style factory, units service and filter
 * factory straight to the base renderer, adding no behavior of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.Odometer
{
    [ExcludeFromCodeCoverage]
    public class OdometerOverlayRenderer : OdometerOverlayRendererBase
    {
        public OdometerOverlayRenderer(Func<ITextStyle> textStyleFactory, IUnitsDatabaseService unitsDatabaseService, IImageFilterFactory imageFilterFactory)
            : base(Color.White, textStyleFactory, unitsDatabaseService, imageFilterFactory)
        {

        }
    }
}
