// Display stand-in of the Linux head: with no pixels to draw, the open windows are printed as an
// indented text tree (titles, menu bar with disabled items marked, and the visible labels, buttons,
// entries, list items, modal pages and popups). It also does what the platform's renderer does for
// the views it shows: it creates the current Shell content page, realises the items of item lists
// as children of the list, and gives each video player its handler.
using System.Text;
using CommunityToolkit.Maui;
using Microsoft.Maui.Platform;

namespace GalriRa.Apex.Linux;

public class Screen(Application application, IMauiContext context)
{
    private readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, Dictionary<object, View>> m_realisedItems = new();
    private readonly System.Runtime.CompilerServices.ConditionalWeakTable<ItemsView, string> m_failures = new();

    public string Render()
    {
        var text = new StringBuilder();
        foreach (var window in application.Windows)
        {
            // The window in front is marked, as the platform shows the focused window.
            Line(text, 0, $"Window: {Title(window)}{(window == (application.Handler as Platform.WindowManager)?.Active ? " (active)" : "")}");
            if (window.Page is not { } page)
                continue;
            foreach (var menu in page.MenuBarItems)
                Menu(text, 1, menu);
            try
            {
                Page(text, 1, page);
                foreach (var modal in page.Navigation.ModalStack)
                {
                    Line(text, 1, modal is PopupPage ? "Popup:" : $"Modal page: {modal.Title}");
                    Page(text, 2, modal);
                }
            }
            catch (Exception e)
            {
                // A page that fails to build is reported in its window's place.
                Line(text, 1, $"(the page failed: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message})");
            }
        }
        return text.ToString();
    }

    /// <summary>
    /// The pages shown on top first: the last window's modal pages, then its page, then the
    /// windows opened before it.
    /// </summary>
    public IEnumerable<Page> VisiblePages() => application.Windows.Reverse().SelectMany(PagesOf);

    private static IEnumerable<Page> PagesOf(Window window)
    {
        if (window.Page is not { } page)
            yield break;
        foreach (var modal in page.Navigation.ModalStack.Reverse())
            yield return modal;
        yield return CurrentPage(page);
    }

    public IEnumerable<Element> VisibleElements(Element element)
    {
        if (element is VisualElement { IsVisible: false })
            yield break;
        yield return element;
        if (element is ItemsView items)
        {
            foreach (var view in Realise(items))
                foreach (var child in VisibleElements(view))
                    yield return child;
            yield break;
        }
        if (element is Page page && CurrentPage(page) != page)
        {
            foreach (var child in VisibleElements(CurrentPage(page)))
                yield return child;
            yield break;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            foreach (var descendant in VisibleElements(child))
                yield return descendant;
    }

    /// <summary>
    /// Gives each shown video player its (stand-in) handler and each shown canvas a size, as the
    /// platform does for the views it shows.
    /// </summary>
    public void AttachHandlers()
    {
        foreach (var window in application.Windows)
        {
            try
            {
                foreach (var page in PagesOf(window).ToArray())
                {
                    foreach (var player in VisibleElements(page).OfType<UI.Video.Controls.VideoPlayer>().ToArray())
                        if (player.Handler is null)
                            _ = player.ToHandler(context);
                    // A shown canvas (the overlays) gets a 16:9 size, as the video's, so that it paints.
                    foreach (var canvas in VisibleElements(page).OfType<UI.Controls.Canvas.CanvasView>().ToArray())
                        if (((ContentView)canvas).Content is { Width: <= 0 } surface)
                            surface.Layout(new Microsoft.Maui.Graphics.Rect(0, 0, 640, 360));
                }
            }
            catch (Exception)
            {
                // The display reports a page that fails to build.
            }
        }
    }

    public static string Title(Window window) =>
        window.Title ?? (window.Page is { } page ? page.Title : null) ?? "";

    public static string Texts(Element element) =>
        string.Join(" | ", element is Label or Button or CheckBox ? [Text(element)] : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>()
            .Where(e => e is not VisualElement { IsVisible: false }).Select(Texts).Where(t => t.Length > 0));

    private void Page(StringBuilder text, int depth, Page page)
    {
        page = CurrentPage(page);
        if (page is not ContentPage)
            Line(text, depth, $"Page: {page.Title}");
        var listed = new HashSet<Element>();
        foreach (var element in VisibleElements(page).Skip(1))
        {
            if (listed.Contains(element))
                continue;
            var line = element switch
            {
                Label label when Text(label).Length > 0 => $"Label: {Text(label)}",
                Button button => $"Button: {Text(button)}{Disabled(button)}",
                ImageButton button => $"Button: {(button.Source as FontImageSource)?.Glyph ?? button.AutomationId}{Disabled(button)}",
                InputView input => $"Entry {input.AutomationId}: {input.Text}",
                CheckBox box => $"CheckBox {box.AutomationId}: {(box.IsChecked ? "checked" : "unchecked")}",
                RadioButton radio => $"RadioButton: {radio.Content}{(radio.IsChecked ? " (checked)" : "")}",
                ItemsView items => $"List: {Realise(items).Count} items",
                UI.Video.Controls.VideoPlayer player => $"Video: {player.Position:mm\\:ss\\.ff} of {player.Duration:mm\\:ss\\.ff}, {player.Status}",
                Slider slider => $"Slider {slider.AutomationId}: {slider.Value:0} ({slider.Minimum:0} - {slider.Maximum:0})",
                Core.Controls.OverlaysView { OverlayLayout: { } layout } => $"Overlays: {layout.Count}",
                _ => null,
            };
            if (line is not null)
                Line(text, depth, line);
            // Each overlay drawn, with the brand of its renderer (the second last part of its namespace).
            if (element is Core.Controls.OverlaysView { OverlayLayout: { } overlays })
                foreach (var overlay in overlays)
                    Line(text, depth + 1, $"- {overlay.Overlay.Tag}: {overlay.Renderer.GetType().Namespace?.Split('.')[^2]} renderer, drawn {overlay.RenderCount} times");
            if (element is ItemsView list)
            {
                foreach (var item in Realise(list))
                {
                    Line(text, depth + 1, $"- {Texts(item)}");
                    listed.UnionWith(VisibleElements(item));
                }
                if (m_failures.TryGetValue(list, out var failure))
                    Line(text, depth + 1, $"(realising an item failed: {failure})");
            }
        }
    }

    private static void Menu(StringBuilder text, int depth, BaseMenuItem item)
    {
        switch (item)
        {
            case MenuBarItem bar:
                Line(text, depth, $"Menu: {bar.Text}{(bar.IsEnabled ? "" : " (disabled)")}");
                foreach (var child in bar)
                    Menu(text, depth + 1, (BaseMenuItem)child);
                break;
            case MenuFlyoutSubItem sub:
                Line(text, depth, $"{sub.Text} >{Disabled(sub)}");
                foreach (var child in sub)
                    Menu(text, depth + 1, (BaseMenuItem)child);
                break;
            case MenuFlyoutSeparator:
                Line(text, depth, "----");
                break;
            case MenuItem menuItem:
                Line(text, depth, $"{menuItem.Text}{Disabled(menuItem)}");
                break;
        }
    }

    /// <summary>
    /// The page a container shows: a Shell's current content (created as the platform creates it
    /// when shown), a navigation page's current page.
    /// </summary>
    private static Page CurrentPage(Page page) => page switch
    {
        Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content } => content.GetOrCreateContent(),
        NavigationPage { CurrentPage: { } current } => CurrentPage(current),
        _ => page,
    };

    /// <summary>
    /// One view per item from the item template, added as a logical child of the list as the
    /// platform adds the views it realises; views of removed items are removed.
    /// </summary>
    private List<View> Realise(ItemsView items)
    {
        var views = m_realisedItems.GetOrCreateValue(items);
        var source = items.ItemsSource?.Cast<object>().ToList() ?? [];
        foreach (var gone in views.Keys.Except(source).ToArray())
        {
            items.RemoveLogicalChild(views[gone]);
            views.Remove(gone);
        }
        foreach (var item in source.Where(item => !views.ContainsKey(item)))
        {
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            var view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
            view.BindingContext = item;
            views[item] = view;
            try
            {
                items.AddLogicalChild(view);
            }
            catch (Exception e)
            {
                // The list's own handlers of the new child failed; the display reports it.
                m_failures.AddOrUpdate(items, $"{e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}");
            }
        }
        return source.Select(item => views[item]).ToList();
    }

    private static string Text(Element element) => element switch
    {
        Label label => label.FormattedText?.ToString() ?? label.Text ?? "",
        Button button => button.Text ?? button.AutomationId ?? "",
        CheckBox { IsChecked: true } => "✓",
        _ => "",
    };

    private static string Disabled(Element element) => element switch
    {
        VisualElement { IsEnabled: false } => " (disabled)",
        MenuItem { IsEnabled: false } => " (disabled)",
        MenuItem { Command: { } command } item when !command.CanExecute(item.CommandParameter) => " (disabled)",
        _ => "",
    };

    /// <summary>
    /// A long text (the licence) is cut to one line of the terminal.
    /// </summary>
    private static void Line(StringBuilder text, int depth, string line)
    {
        line = line.ReplaceLineEndings(" ");
        text.Append(' ', depth * 2).AppendLine(line.Length > 160 ? line[..159] + "…" : line);
    }
}
