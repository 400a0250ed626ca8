/*
 * Converts a MAUI SwipeDirection into this library's SwipeDirection for Left, Right, Up and Down.
 * Any other value throws UnexpectedEnumValueException carrying its integer value.
 */
using GalriRa.UI.Gestures;
using SwipeDirection = GalriRa.UI.Gestures.SwipeDirection;
using Qualefen.Exceptions;

namespace GalriRa.UI.Extensions;

public static class SwipeDirectionExtensions
{
    public static SwipeDirection ToUISwipeDirection(this Microsoft.Maui.SwipeDirection uiFusionSwipeDirection)
    {
        var resultSwipeDirection = uiFusionSwipeDirection switch
        {
            Microsoft.Maui.SwipeDirection.Left => SwipeDirection.Left,
            Microsoft.Maui.SwipeDirection.Right => SwipeDirection.Right,
            Microsoft.Maui.SwipeDirection.Up => SwipeDirection.Up,
            Microsoft.Maui.SwipeDirection.Down => SwipeDirection.Down,
            _ => throw new UnexpectedEnumValueException(nameof(uiFusionSwipeDirection), (int)uiFusionSwipeDirection, typeof(Microsoft.Maui.SwipeDirection)),
        };

        return resultSwipeDirection;
    }
}
