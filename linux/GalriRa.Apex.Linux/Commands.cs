// Input stand-in of the Linux head: one command a line, in place of the mouse and keyboard.
//   menu File/Open Outing      choose a menu bar item by its path
//   click <text or AutomationId>  press a button, tap a list item or a tappable view
//   type <AutomationId> <text>    set an entry's text (or a slider's value)
//   drop <path>                drop a file on the page's drop target
//   wait <seconds>, show, quit
using GalriRa.Apex.Linux.Platform;

namespace GalriRa.Apex.Linux;

public class Commands(Application application, Screen screen)
{
    /// <summary>
    /// Runs one command on the UI thread; returns a message when the command could not be done.
    /// </summary>
    public string? Run(string command, string argument) => command switch
    {
        "menu" => Menu(argument),
        "click" => Click(argument),
        "type" => Type(argument),
        "drop" => Drop(argument),
        "quit" => Quit(),
        _ => $"Unknown command: {command}",
    };

    private string? Menu(string path)
    {
        var names = path.Split('/', StringSplitOptions.TrimEntries);
        var window = application.Windows.LastOrDefault(w => w.Page?.MenuBarItems.Count > 0);
        var page = window?.Page;
        IEnumerable<object> items = page?.MenuBarItems ?? [];
        object? found = null;
        foreach (var name in names)
        {
            found = items.FirstOrDefault(item => Matches(item switch
            {
                MenuBarItem bar => bar.Text,
                MenuItem menuItem => menuItem.Text,
                _ => null,
            }, name));
            if (found is null)
                return $"No menu item {path}";
            items = (found as System.Collections.IEnumerable)?.Cast<object>() ?? [];
        }
        if (found is not MenuItem item)
            return $"{path} is a menu, not an item";
        if (!item.IsEnabled || item.Command?.CanExecute(item.CommandParameter) == false)
            return $"{path} is disabled";
        // Using a window's menu brings that window to the front first, as on the platform.
        application.ActivateWindow(window!);
        ((IMenuItemController)item).Activate();
        return null;
    }

    private string? Click(string target)
    {
        foreach (var page in screen.VisiblePages())
        {
            foreach (var element in screen.VisibleElements(page))
            {
                switch (element)
                {
                    case Button button when Matches(button.Text, target) || button.AutomationId == target:
                        if (!button.IsEnabled)
                            return $"{target} is disabled";
                        ((IButtonController)button).SendClicked();
                        return null;
                    case ImageButton button when button.AutomationId == target || Matches((button.Source as FontImageSource)?.Glyph, target):
                        ((IButtonController)button).SendClicked();
                        return null;
                    case RadioButton radio when Matches(radio.Content?.ToString(), target) || radio.AutomationId == target:
                        // As the platform's handler does, so the button's binding stays.
                        ((IRadioButton)radio).IsChecked = true;
                        return null;
                    case CheckBox box when box.AutomationId == target:
                        box.IsChecked = !box.IsChecked;
                        return null;
                    case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap
                                        && (view.AutomationId == target || HasText(view, target)):
                        if (tap.Command?.CanExecute(tap.CommandParameter) != false)
                            tap.Command?.Execute(tap.CommandParameter);
                        return null;
                    case ItemsView { } items when items is SelectableItemsView { SelectionMode: not SelectionMode.None } selectable:
                        var item = items.ItemsSource?.Cast<object>().FirstOrDefault(i => selectable.LogicalChildren.OfType<View>()
                            .Any(v => v.BindingContext == i && HasText(v, target)));
                        if (item is null)
                            continue;
                        // In a list of several choices a click adds the item to the selection, or
                        // takes it out.
                        if (selectable.SelectionMode == SelectionMode.Multiple)
                        {
                            if (!selectable.SelectedItems.Remove(item))
                                selectable.SelectedItems.Add(item);
                        }
                        else
                            selectable.SelectedItem = item;
                        return null;
                }
            }
        }
        return $"Nothing to click: {target}";
    }

    private string? Type(string argument)
    {
        var parts = argument.Split(' ', 2);
        // A slider takes its new value, as a click on its track there does.
        if (screen.VisiblePages().SelectMany(screen.VisibleElements).OfType<Slider>().FirstOrDefault(s => s.AutomationId == parts[0]) is { } slider)
        {
            slider.Value = double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
            return null;
        }
        var input = screen.VisiblePages().SelectMany(screen.VisibleElements).OfType<InputView>()
            .FirstOrDefault(i => i.AutomationId == parts[0]);
        if (input is null)
            return $"No entry {parts[0]}";
        input.Text = parts.Length > 1 ? parts[1] : "";
        return null;
    }

    private string? Drop(string path)
    {
        var visible = screen.VisiblePages().SelectMany(screen.VisibleElements).ToHashSet();
        return LinuxMp4FileDragDropBehaviour.Drop(visible, Path.GetFullPath(path)) ? null : $"Nothing takes the drop of {path}";
    }

    private string? Quit()
    {
        application.Quit();
        return null;
    }

    /// <summary>
    /// The view's texts together ("1 | 01:23.45") or one of them.
    /// </summary>
    private static bool HasText(View view, string target)
    {
        var texts = Screen.Texts(view);
        return Matches(texts, target) || texts.Split(" | ").Any(text => Matches(text, target));
    }

    /// <summary>
    /// Case aside, and a trailing check mark aside ("Metric ✓" is "Metric").
    /// </summary>
    private static bool Matches(string? text, string name) =>
        text is not null && string.Equals(text.TrimEnd(' ', '✓').Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase);
}
