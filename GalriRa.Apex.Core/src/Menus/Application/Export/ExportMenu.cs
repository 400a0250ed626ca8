/*
 * Adds an Export menu with one Export Video item whose Command is bound to this object's
 * ExportVideoCommand, so whatever sets that property decides what the item does.
 */
namespace GalriRa.Apex.Core.Menus.Application.Export;

/// <summary>
/// Describes the export actions that appear in the menu bar.
/// </summary>
public class ExportMenu : BindableObject, IExportMenu
{
    public ExportMenu(IMenuBarProvider menuBarProvider, IHostDeviceService hostDeviceService)
    {
        MenuBarItem exportMenu = new() { Text = Strings.MenuBar_Export };

        MenuFlyoutItem exportVideoItem =
            new()
            {
                Text = Strings.MenuBar_Export_ExportVideo
            };
        // With this object as the binding source, a new ExportVideoCommand value reaches the menu
        // item.
        exportVideoItem.SetBinding(MenuItem.CommandProperty, new Binding(nameof(ExportVideoCommand), source: this));

        exportMenu.Add(exportVideoItem);

        menuBarProvider.MenuBarItems.Add(exportMenu);
    }

    public ICommand ExportVideoCommand
    {
        get
        {
            // Backed by the bindable property declared on IExportMenu.
            return (ICommand)GetValue(IExportMenu.ExportVideoCommandProperty);
        }
        set
        {
            SetValue(IExportMenu.ExportVideoCommandProperty, value);
        }
    }

    /// <summary>
    /// The explicit interface members forward to BindableObject.
    /// </summary>
    void IBindableObject.SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        base.SetBinding(targetProperty, binding);
    }

    object IBindableObject.BindingContext
    {
        get
        {
            return BindingContext;
        }
        set
        {
            BindingContext = value;
        }
    }
}
