/*
 * The four directions a swipe can move: left, right, up, down.
 */
namespace GalriRa.UI.Gestures
{
    public enum SwipeDirection
    {
        Left,
        Right,
        Up,
        Down
    }
}
