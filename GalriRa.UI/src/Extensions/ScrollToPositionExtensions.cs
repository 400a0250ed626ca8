/*
 * Maps this library's ScrollToPosition to the MAUI enum of the same name, member for member, with
 * Centred becoming Center. A value outside the four handled members throws
 * UnexpectedEnumValueException, for example an integer cast to the enum.
 */
using GalriRa.UI.Scrolling;
using ScrollToPosition = GalriRa.UI.Scrolling.ScrollToPosition;
using Qualefen.Exceptions;
using UIFusion = Microsoft.Maui;

namespace GalriRa.UI.Extensions;

public static class ScrollToPositionExtensions
{
    public static UIFusion.Controls.ScrollToPosition ToMauiScrollToPosition(this ScrollToPosition scrollToPosition)
    {
        var scrollToPositionResult = scrollToPosition switch
        {
            ScrollToPosition.Start => UIFusion.Controls.ScrollToPosition.Start,
            ScrollToPosition.End => UIFusion.Controls.ScrollToPosition.End,
            ScrollToPosition.Centred => UIFusion.Controls.ScrollToPosition.Center,
            ScrollToPosition.MakeVisible => UIFusion.Controls.ScrollToPosition.MakeVisible,
            _ => throw new UnexpectedEnumValueException(nameof(scrollToPosition), (int)scrollToPosition, typeof(ScrollToPosition)),
        };
        return scrollToPositionResult;
    }
}
