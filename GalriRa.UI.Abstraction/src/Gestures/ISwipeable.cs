/*
 * Swipe gesture surface: events for start, progress, end and reset, plus methods to reset a swipe
 * (optionally animated) or to swipe an item by an offset.
 */
using System;

namespace GalriRa.UI.Gestures
{
    public interface ISwipeable
    {
        event EventHandler<SwipeStartedEventArgs> SwipeStarted;

        event EventHandler<SwipingEventArgs> Swiping;

        event EventHandler<SwipeEndedEventArgs> SwipeEnded;

        event EventHandler<ResetSwipeEventArgs> SwipeReset;

        void ResetSwipe(bool animate = false);

        void SwipeItem(object item, double offset);
    }
}
