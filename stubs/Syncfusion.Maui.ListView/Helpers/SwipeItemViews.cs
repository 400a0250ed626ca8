// Part of the Syncfusion.Maui.ListView stand-in (package not served): the SwipeView around each
// item, turning its taps and swipes into the list view's events.
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.ListView.Helpers;

internal sealed class SwipeItemViews
{
    private readonly SfListView m_listView;
    private readonly List<WeakReference<SwipeView>> m_views = new();
    private (object Item, double Offset, SwipeView? View)? m_swiped;

    public SwipeItemViews(SfListView listView) => m_listView = listView;

    public View Create(DataTemplate itemTemplate, DataTemplate? startSwipeTemplate, DataTemplate? endSwipeTemplate)
    {
        var swipeView = new SwipeView { Content = (View)itemTemplate.CreateContent() };
        if (startSwipeTemplate != null)
            swipeView.LeftItems = new SwipeItems { new SwipeItemView { Content = (View)startSwipeTemplate.CreateContent() } };
        if (endSwipeTemplate != null)
            swipeView.RightItems = new SwipeItems { new SwipeItemView { Content = (View)endSwipeTemplate.CreateContent() } };
        swipeView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Tapped(swipeView)) });

        double offset = 0;
        swipeView.SwipeStarted += (_, e) =>
        {
            if (swipeView.BindingContext is { } item)
                m_listView.OnSwipeStarting(new SwipeStartingEventArgs(item, m_listView.IndexOf(item), e.SwipeDirection));
        };
        swipeView.SwipeChanging += (_, e) =>
        {
            offset = e.Offset;
            if (swipeView.BindingContext is { } item)
                m_listView.OnSwiping(new SwipingEventArgs(item, m_listView.IndexOf(item), e.SwipeDirection, e.Offset));
        };
        swipeView.SwipeEnded += (_, e) =>
        {
            if (swipeView.BindingContext is not { } item)
                return;
            m_swiped = e.IsOpen ? (item, offset, swipeView) : null;
            m_listView.OnSwipeEnded(new SwipeEndedEventArgs(item, m_listView.IndexOf(item), e.SwipeDirection, offset));
        };
        m_views.RemoveAll(view => !view.TryGetTarget(out _));
        m_views.Add(new WeakReference<SwipeView>(swipeView));
        return swipeView;
    }

    public void Swipe(object item, double offset)
    {
        var view = m_views.Select(reference => reference.TryGetTarget(out var target) ? target : null)
            .FirstOrDefault(target => target != null && Equals(target.BindingContext, item));
        // Only whether the offset is negative is used here: the swipe view opens fully on that
        // side. Syncfusion's SwipeItem moves the item by the given offset.
        view?.Open(offset >= 0 ? OpenSwipeItem.LeftItems : OpenSwipeItem.RightItems, false);
        m_swiped = (item, offset, view);
    }

    public void Reset(bool animate)
    {
        if (m_swiped is not { } swiped)
            return;
        m_swiped = null;
        swiped.View?.Close(animate);
        m_listView.OnSwipeReset(new ResetSwipeEventArgs(swiped.Item, m_listView.IndexOf(swiped.Item), swiped.Offset));
    }

    private void Tapped(SwipeView swipeView)
    {
        if (swipeView.BindingContext is { } item)
            m_listView.OnItemTapped(item);
    }
}
