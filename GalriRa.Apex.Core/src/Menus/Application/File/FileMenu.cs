/*
 * Builds the File menu in the constructor and adds it to the shared menu bar: open and close items
 * with platform-specific shortcuts, plus an exit item on Windows only. The open and close items
 * get their commands by binding to this object's bindable properties. Until another component
 * assigns OpenOutingCommand or CloseOutingCommand, those items have no command, and a later
 * assignment updates the item. The explicit IBindableObject members forward binding and binding
 * context to the BindableObject base.
 */
using KeyboardAcceleratorModifiers = Microsoft.Maui.KeyboardAcceleratorModifiers;
using Microsoft.Maui.Controls;

using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Resources;
using GalriRa.Apex.Core.Services;

using Qualefen.Input;

namespace GalriRa.Apex.Core.Menus.Application.File;

public class FileMenu : BindableObject, IFileMenu
{
    public FileMenu(
        IMenuBarProvider menuBarProvider,
        IHostDeviceService hostDeviceService,
        ICommandFactory commandFactory,
        IApplication application)
    {
        var fileRootMenuElement =
            new MenuBarItem
            {
                Text = Strings.MenuBar_File
            };

        var openOutingMenuFlyoutItem =
            new MenuFlyoutItem
            {
                Text = Strings.MenuBar_File_OpenOuting
            };
        // Ctrl on Windows and Cmd on every other host, so the shortcut reads Ctrl+O or Cmd+O; the
        // close item below follows the same rule with W.
        openOutingMenuFlyoutItem.KeyboardAccelerators.Add(
            new KeyboardAccelerator
            {
                Key = "O",
                Modifiers = hostDeviceService.IsWindows
                    ? KeyboardAcceleratorModifiers.Ctrl
                    : KeyboardAcceleratorModifiers.Cmd
            });

        var closeOutingMenuFlyoutItem =
            new MenuFlyoutItem
            {
                Text = Strings.MenuBar_File_CloseOuting
            };
        closeOutingMenuFlyoutItem.KeyboardAccelerators.Add(
            new KeyboardAccelerator
            {
                Key = "W",
                Modifiers = hostDeviceService.IsWindows
                    ? KeyboardAcceleratorModifiers.Ctrl
                    : KeyboardAcceleratorModifiers.Cmd
            });

        // In IFileMenu
        openOutingMenuFlyoutItem.SetBinding(MenuItem.CommandProperty, new Binding(nameof(OpenOutingCommand), source: this));
        closeOutingMenuFlyoutItem.SetBinding(MenuItem.CommandProperty, new Binding(nameof(CloseOutingCommand), source: this));

        // Items are added in display order, and the root is registered with the menu bar only
        // after it is complete.
        fileRootMenuElement.Add(openOutingMenuFlyoutItem);
        fileRootMenuElement.Add(closeOutingMenuFlyoutItem);

        if (hostDeviceService.IsWindows)
        {
            // Exit is wired straight to the application's Quit through the command factory rather
            // than through a bound property.
            fileRootMenuElement.Add(
                new MenuFlyoutItem
                {
                    Text = Strings.MenuBar_File_Exit,
                    Command = commandFactory.Create(application.Quit)
                });
        }

        menuBarProvider.MenuBarItems.Add(fileRootMenuElement);
    }

    /// <summary>
    /// Backed by the property declared on IFileMenu, so setting it raises the change that the
    /// constructor's binding listens to.
    /// </summary>
    public ICommand OpenOutingCommand
    {
        get => (ICommand)GetValue(IFileMenu.OpenOutingCommandProperty);
        set => SetValue(IFileMenu.OpenOutingCommandProperty, value);
    }

    public ICommand CloseOutingCommand
    {
        get => (ICommand)GetValue(IFileMenu.CloseOutingCommandProperty);
        set => SetValue(IFileMenu.CloseOutingCommandProperty, value);
    }

    void IBindableObject.SetBinding(BindableProperty targetProperty, BindingBase binding)
    {
        base.SetBinding(targetProperty, binding);
    }

    object IBindableObject.BindingContext
    {
        get => base.BindingContext;
        set => base.BindingContext = value;
    }
}
