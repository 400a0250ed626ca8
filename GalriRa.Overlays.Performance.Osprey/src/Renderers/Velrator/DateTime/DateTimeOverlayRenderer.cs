/*
 * Sets up the shared date/time renderer with white text, date and time formats (plain and 12-hour)
 * taken from localized resources, and the current culture. It adds no drawing of its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using GalriRa.Drawing;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.DateTime
{
    [ExcludeFromCodeCoverage]
    public class DateTimeOverlayRenderer : DateTimeOverlayRendererBase
    {
        public DateTimeOverlayRenderer(Func<ITextStyle> textStyleFactory, IImageFilterFactory imageFilterFactory)
            : base(
                  Color.White,
                  Resources.DateTimeOverlayRenderer_DateTextFormat,
                  Resources.DateTimeOverlayRenderer_TimeTextFormat,
                  Resources.DateTimeOverlayRenderer_TwelveHourTimeTextFormat,
                  CultureInfo.CurrentCulture,
                  textStyleFactory,
                  imageFilterFactory)
        {
        }
    }
}
