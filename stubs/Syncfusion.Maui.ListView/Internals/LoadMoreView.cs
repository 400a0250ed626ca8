// Part of the Syncfusion.Maui.ListView stand-in (package not served): the footer of a list view
// whose LoadMoreOption is Manual, a "Load More" button that runs LoadMoreCommand, replaced by a
// busy indicator while the list view IsLazyLoading.
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.ListView.Internals;

internal sealed class LoadMoreView : Grid
{
    public LoadMoreView(SfListView listView)
    {
        var button = new Button { Text = "Load More" };
        button.SetBinding(Button.CommandProperty, new Binding(nameof(SfListView.LoadMoreCommand), source: listView));
        button.SetBinding(Button.CommandParameterProperty, new Binding(nameof(SfListView.LoadMoreCommandParameter), source: listView));
        button.SetBinding(IsVisibleProperty, new Binding(nameof(SfListView.IsLazyLoading), converter: new InverseBooleanConverter(), source: listView));

        var busyIndicator = new ActivityIndicator();
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding(nameof(SfListView.IsLazyLoading), source: listView));
        busyIndicator.SetBinding(IsVisibleProperty, new Binding(nameof(SfListView.IsLazyLoading), source: listView));

        Children.Add(button);
        Children.Add(busyIndicator);
    }

    private sealed class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => !(value is true);

        public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) => !(value is true);
    }
}
