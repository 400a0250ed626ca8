// Stand-in for the Syncfusion.Maui.ListView event arguments (package not served) that the program
// reads: the item, its index among the shown items, and the swipe direction and offset.
using Microsoft.Maui;

namespace Syncfusion.Maui.ListView;

public class ItemTappedEventArgs : EventArgs
{
    public ItemTappedEventArgs(object dataItem) => DataItem = dataItem;

    public object DataItem { get; }
}

public class ItemLongPressEventArgs : EventArgs
{
    public ItemLongPressEventArgs(object dataItem) => DataItem = dataItem;

    public object DataItem { get; }
}

public class SwipeStartingEventArgs : EventArgs
{
    public SwipeStartingEventArgs(object dataItem, int index, SwipeDirection direction)
    {
        DataItem = dataItem;
        Index = index;
        Direction = direction;
    }

    public object DataItem { get; }

    public int Index { get; }

    public SwipeDirection Direction { get; }
}

public class SwipingEventArgs : SwipeStartingEventArgs
{
    public SwipingEventArgs(object dataItem, int index, SwipeDirection direction, double offset)
        : base(dataItem, index, direction) => Offset = offset;

    public double Offset { get; }
}

public class SwipeEndedEventArgs : SwipingEventArgs
{
    public SwipeEndedEventArgs(object dataItem, int index, SwipeDirection direction, double offset)
        : base(dataItem, index, direction, offset)
    {
    }
}

public class ResetSwipeEventArgs : EventArgs
{
    public ResetSwipeEventArgs(object dataItem, int index, double offset)
    {
        DataItem = dataItem;
        Index = index;
        OffSet = offset;
    }

    public object DataItem { get; }

    public int Index { get; }

    public double OffSet { get; }
}
