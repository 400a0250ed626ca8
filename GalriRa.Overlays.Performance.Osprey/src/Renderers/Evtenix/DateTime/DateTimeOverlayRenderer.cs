/*
 * Gives the date-time overlay this variant's look: white text, date and time format strings from
 * the resources, and the current culture. It passes the injected text style and image filter
 * factories through to the base renderer, which does all the drawing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using Qualefen.Services;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Evtenix.DateTime
{
    [ExcludeFromCodeCoverage]
    public class DateTimeOverlayRenderer : DateTimeOverlayRendererBase
    {
        public DateTimeOverlayRenderer(
            Func<ITextStyle> textStyleFactory,
            IImageFilterFactory imageFilterFactory)
            : base(
                System.Drawing.Color.White,
                Resources.DateTimeOverlayRenderer_DateTextFormat,
                Resources.DateTimeOverlayRenderer_TimeTextFormat,
                Resources.DateTimeOverlayRenderer_TwelveHourTimeTextFormat,
                System.Globalization.CultureInfo.CurrentCulture,
                textStyleFactory,
                imageFilterFactory)
        {
        }
    }
}
