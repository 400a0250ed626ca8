/*
 * Data for a swipe in progress: the item and its index from the base class, the current offset and
 * direction, and a settable Handled flag.
 */
namespace GalriRa.UI.Gestures
{
    public class SwipingEventArgs
        : ItemEventArgsBase
    {
        public SwipingEventArgs(int itemIndex, object item, double swipeOffset, SwipeDirection swipeDirection)
            : base(itemIndex, item)
        {
            SwipeOffset = swipeOffset;
            SwipeDirection = swipeDirection;
        }

        public double SwipeOffset { get; }

        public SwipeDirection SwipeDirection { get; }

        public bool Handled { get; set; }
    }
}
