/*
 * A MAUI ContentView that shows a list of menu items in a Syncfusion popup anchored to another
 * view, driven by the two-way Show property. When Show turns true, a fresh SfPopup is built with a
 * one-pixel square border in BorderColor. It takes its content from the PopupViewTemplate
 * resource, subscribes to Closed, and opens beside RelativeView. When Show turns false, the popup
 * is detached, closed and dropped. A tapped item or a popup that closes on its own sets Show back
 * to false, which also reaches any bound source. Changing Items while the menu is open rebuilds
 * the popup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Popup;
using GalriRa.UI.Presentation;
using GalriRa.UI.Converters;

namespace GalriRa.UI.Controls
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class ContextMenu : ContentView, IDisposable
    {
        /// <summary>
        /// Set by the first Dispose(true), so later calls do nothing.
        /// </summary>
        private bool m_isDisposed = false;

        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
            nameof(Items),
            typeof(IEnumerable<IContextMenuItem>),
            typeof(ContextMenu),
            null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ContextMenu)bindable).OnItemsPropertyChanged());

        /// <summary>
        /// TwoWay, so closings made inside the control flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty ShowProperty = BindableProperty.Create(
            nameof(Show),
            typeof(bool),
            typeof(ContextMenu),
            false,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ContextMenu)bindable).OnShowPropertyChanged((bool)newValue));

        public static readonly BindableProperty ContextMenuItemStyleProperty = BindableProperty.Create(
           nameof(ContextMenuItemStyle),
           typeof(Style),
           typeof(ContextMenu)
           );

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(
            nameof(BorderColor),
            typeof(Microsoft.Maui.Graphics.Color),
            typeof(ContextMenu),
            Microsoft.Maui.Graphics.Colors.Black
            );

        public static readonly BindableProperty RelativeViewProperty = BindableProperty.Create(
            nameof(RelativeView),
            typeof(View),
            typeof(ContextMenu)
            );

        public static readonly BindableProperty IsHorizontalProperty = BindableProperty.Create(
            nameof(IsHorizontal),
            typeof(bool),
            typeof(ContextMenu),
            false
            );

        /// <summary>
        /// Key of the DataTemplate looked up in this control's Resources each time the menu opens.
        /// </summary>
        private const string s_PopupViewTemplate = "PopupViewTemplate";
        private SfPopup m_popup;

        public ContextMenu()
        {
            // Colors and binding context are read once, here, before any bindings apply. Every
            // opening replaces this popup with a new one, so these settings don't carry over to
            // it.
            m_popup = new SfPopup
            {
                StaysOpen = true,
                ShowCloseButton = false,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = this.BackgroundColor,
                PopupStyle = new PopupStyle
                {
                    FooterBackground = BackgroundColor,
                    HeaderBackground = BackgroundColor,
                    Stroke = BorderColor,
                },
                BindingContext = BindingContext,
            };

            InitializeComponent();
        }

        /// <summary>
        /// Only the Closed subscription of the current popup is removed. With disposing false,
        /// nothing happens.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !m_isDisposed)
            {
                m_isDisposed = true;

                if (m_popup != null)
                {
                    m_popup.Closed -= m_menu_Closed;
                }
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public IEnumerable<IContextMenuItem> Items
        {
            get => (IEnumerable<IContextMenuItem>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public bool Show
        {
            get => (bool)GetValue(ShowProperty);
            set => SetValue(ShowProperty, value);
        }

        public Style ContextMenuItemStyle
        {
            get => (Style)GetValue(ContextMenuItemStyleProperty);
            set => SetValue(ContextMenuItemStyleProperty, value);
        }

        [TypeConverter(typeof(ColorConverter))]
        public Microsoft.Maui.Graphics.Color BorderColor
        {
            get => (Microsoft.Maui.Graphics.Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public View RelativeView
        {
            get => (View)GetValue(RelativeViewProperty);
            set => SetValue(RelativeViewProperty, value);
        }

        public bool IsHorizontal
        {
            get => (bool)GetValue(IsHorizontalProperty);
            set => SetValue(IsHorizontalProperty, value);
        }

        /// <summary>
        /// Closing and reopening through the handler itself, rather than through Show, keeps Show
        /// true while the new popup picks up the changed Items.
        /// </summary>
        private void OnItemsPropertyChanged()
        {
            if (Show)
            {
                OnShowPropertyChanged(false);
                OnShowPropertyChanged(true);
            }
        }

        private void OnShowPropertyChanged(bool show)
        {
            if (show)
            {
                // A new popup is built for each opening. Properties such as the border color are
                // therefore read fresh every time.
                m_popup = new SfPopup
                {
                    AutoSizeMode = PopupAutoSizeMode.Both,
                    ShowCloseButton = false,
                    ShowFooter = false,
                    ShowHeader = false,
                    VerticalOptions = LayoutOptions.Center,

                };

                PopupStyle popupStyle = m_popup.PopupStyle;
                popupStyle.Stroke = BorderColor;
                popupStyle.StrokeThickness = 1;
                popupStyle.CornerRadius = 0;

                // The cast throws if the resource is missing or isn't a DataTemplate.
                m_popup.ContentTemplate = (DataTemplate)Resources[s_PopupViewTemplate];
                m_popup.Closed += m_menu_Closed;
                // If IsHorizontal is true, the menu opens to the right of RelativeView; otherwise
                // it opens below it.
                m_popup.ShowRelativeToView(RelativeView, IsHorizontal ? PopupRelativePosition.AlignToRightOf : PopupRelativePosition.AlignBottom);
            }
            else
            {
                if (m_popup != null)
                {
                    // Detaching before closing keeps this close, and a discarded popup later, from
                    // setting Show on this control; an open menu whose Items change stays shown.
                    m_popup.Closed -= m_menu_Closed;
                    m_popup.IsOpen = false;
                    m_popup = null;
                }
            }
        }

        /// <summary>
        /// Setting Show to false closes the popup through OnShowPropertyChanged.
        /// </summary>
        private void MenuItem_Tapped(object sender, EventArgs e)
        {
            Show = false;
        }

        /// <summary>
        /// Resetting Show matters because the property-changed callback only fires when the value
        /// changes. If Show stayed true after the popup closed, the next attempt to set it true
        /// would be no change and wouldn't reopen the menu. Setting it false here also runs
        /// OnShowPropertyChanged(false), which detaches this handler and releases the popup.
        /// </summary>
        private void m_menu_Closed(object sender, EventArgs e)
        {
            Show = false;
        }
    }
}
