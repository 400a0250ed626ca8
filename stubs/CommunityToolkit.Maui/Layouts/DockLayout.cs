// Stand-in for CommunityToolkit.Maui.Layouts.DockLayout and DockPosition (package not served):
// each child is docked in turn to the bottom of the space that is left; the last child fills the
// rest. Only the members the program uses (it docks only to the bottom).
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;

namespace CommunityToolkit.Maui.Layouts;

/// <summary>
/// Docks children upward from the bottom of the padded space and lets the last visible child fill
/// what is left, with no spacing between children; measuring and arranging share one walk over the
/// children, so both see the same shrinking space.
/// </summary>
public enum DockPosition
{
    None,
    Bottom
}

public class DockLayout : Layout
{
    public static readonly BindableProperty DockPositionProperty =
        BindableProperty.CreateAttached("DockPosition", typeof(DockPosition), typeof(DockLayout), DockPosition.None,
            propertyChanged: (bindable, _, _) => ((bindable as Element)?.Parent as IView)?.InvalidateMeasure());

    public static DockPosition GetDockPosition(BindableObject view) => (DockPosition)view.GetValue(DockPositionProperty);

    public static void SetDockPosition(BindableObject view, DockPosition value) => view.SetValue(DockPositionProperty, value);

    protected override ILayoutManager CreateLayoutManager() => new DockLayoutManager(this);

    sealed class DockLayoutManager(DockLayout layout) : ILayoutManager
    {
        public Size Measure(double widthConstraint, double heightConstraint)
        {
            double usedHeight = 0, width = 0, height = 0;
            Layout(new Rect(0, 0, widthConstraint, heightConstraint), (view, position, space) =>
            {
                var size = view.Measure(space.Width, space.Height);
                width = Math.Max(width, size.Width);
                if (position == DockPosition.Bottom)
                {
                    usedHeight += size.Height;
                    return new Rect(space.X, space.Y, space.Width, size.Height);
                }
                height = Math.Max(height, usedHeight + size.Height);
                return space;
            }, measureOnly: true);
            var padding = layout.Padding;
            return new Size(width + padding.HorizontalThickness, Math.Max(height, usedHeight) + padding.VerticalThickness);
        }

        public Size ArrangeChildren(Rect bounds)
        {
            Layout(bounds, (view, position, space) => position == DockPosition.Bottom
                ? new Rect(space.X, space.Bottom - view.DesiredSize.Height, space.Width, view.DesiredSize.Height)
                : space, measureOnly: false);
            return bounds.Size;
        }

        /// <summary>
        /// Hands each visible child the space still free and takes the rectangle it occupies out
        /// of that space.
        /// </summary>
        void Layout(Rect bounds, Func<IView, DockPosition, Rect, Rect> place, bool measureOnly)
        {
            var space = bounds.Inset(0);
            var padding = layout.Padding;
            space = new Rect(space.X + padding.Left, space.Y + padding.Top,
                Math.Max(0, space.Width - padding.HorizontalThickness), Math.Max(0, space.Height - padding.VerticalThickness));
            var children = layout.Children.Where(child => child.Visibility != Visibility.Collapsed).ToList();
            for (var i = 0; i < children.Count; i++)
            {
                var view = children[i];
                // The last visible child always fills the rest, whatever its DockPosition; the
                // toolkit's DockLayout does so only while ShouldExpandLastChild is true.
                var position = i == children.Count - 1 ? DockPosition.None : GetDockPosition((BindableObject)view);
                var rect = place(view, position, space);
                if (!measureOnly)
                    view.Arrange(rect);
                if (position == DockPosition.Bottom)
                    space = new Rect(space.X, space.Y, space.Width, Math.Max(0, space.Height - rect.Height));
            }
        }
    }
}
