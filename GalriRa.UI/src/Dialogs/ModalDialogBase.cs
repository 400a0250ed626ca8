/*
 * Declares the bindable properties a modal dialog view exposes: whether it is shown, its title and
 * title style, the options offered as buttons, the button style, alignment and spacing, a
 * container style and an optional timeout. It holds no logic of its own. Each CLR property wraps
 * GetValue and SetValue on its static BindableProperty, so values can be bound from XAML or a view
 * model and changes flow through the binding system.
 */
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Dialogs
{
    /// <summary>
    /// The attribute keeps this type out of code-coverage results.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public abstract class ModalDialogBase : ContentView, IModalDialogBase
    {
        /// <summary>
        /// Show is the only two-way property here, so when the view itself sets Show to false, the
        /// bound source is updated as well. It defaults to false, so a dialog stays hidden until
        /// something sets it.
        /// </summary>
        public static readonly BindableProperty ShowProperty =
            BindableProperty.Create(nameof(Show), typeof(bool), typeof(ModalDialogBase), default(bool), BindingMode.TwoWay);

        public bool Show { get => (bool)GetValue(ShowProperty); set => SetValue(ShowProperty, value); }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ModalDialogBase), default(string), BindingMode.OneWay);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        public static readonly BindableProperty TitleLabelStyleProperty =
            BindableProperty.Create(nameof(TitleLabelStyle), typeof(Style), typeof(ModalDialogBase), default(Style), BindingMode.OneWay);

        public Style TitleLabelStyle { get => (Style)GetValue(TitleLabelStyleProperty); set => SetValue(TitleLabelStyleProperty, value); }

        /// <summary>
        /// The default is null rather than an empty sequence, so code reading DialogOptions must
        /// allow for no options having been set.
        /// </summary>
        public static readonly BindableProperty DialogOptionsProperty =
            BindableProperty.Create(nameof(DialogOptions), typeof(IEnumerable<IDialogOption>), typeof(ModalDialogBase), default(IEnumerable<IDialogOption>), BindingMode.OneWay);

        public IEnumerable<IDialogOption> DialogOptions { get => (IEnumerable<IDialogOption>)GetValue(DialogOptionsProperty); set => SetValue(DialogOptionsProperty, value); }

        public static readonly BindableProperty ButtonStyleProperty =
            BindableProperty.Create(nameof(ButtonStyle), typeof(Style), typeof(ModalDialogBase), default(Style), BindingMode.OneWay);

        public Style ButtonStyle { get => (Style)GetValue(ButtonStyleProperty); set => SetValue(ButtonStyleProperty, value); }

        /// <summary>
        /// Buttons are centred by default unless a consumer binds another LayoutOptions value.
        /// </summary>
        public static readonly BindableProperty ButtonsHorizontalOptionsProperty =
            BindableProperty.Create(
                nameof(ButtonsHorizontalOptions),
                typeof(LayoutOptions),
                typeof(ModalDialogBase),
                LayoutOptions.Center,
                BindingMode.OneWay);

        public LayoutOptions ButtonsHorizontalOptions { get => (LayoutOptions)GetValue(ButtonsHorizontalOptionsProperty); set => SetValue(ButtonsHorizontalOptionsProperty, value); }

        /// <summary>
        /// Default gap between buttons is 10.0 device-independent units.
        /// </summary>
        public static readonly BindableProperty ButtonsSpacingProperty =
            BindableProperty.Create(
                nameof(ButtonsSpacing),
                typeof(double),
                typeof(ModalDialog),
                10.0,
                BindingMode.OneWay);

        public double ButtonsSpacing { get => (double)GetValue(ButtonsSpacingProperty); set => SetValue(ButtonsSpacingProperty, value); }

        public static readonly BindableProperty ModalDialogLayoutStyleProperty =
            BindableProperty.Create(nameof(ModalDialogLayoutStyle), typeof(Style), typeof(ModalDialogBase), default(Style), BindingMode.OneWay);

        public Style ModalDialogLayoutStyle { get => (Style)GetValue(ModalDialogLayoutStyleProperty); set => SetValue(ModalDialogLayoutStyleProperty, value); }

        /// <summary>
        /// Nullable, so null (the default) means no timeout was given. This class only stores the
        /// value and does nothing with it.
        /// </summary>
        public static readonly BindableProperty TimeoutProperty =
            BindableProperty.Create(nameof(Timeout), typeof(TimeSpan?), typeof(ModalDialogBase), default(TimeSpan?), BindingMode.OneWay);

        public TimeSpan? Timeout { get => (TimeSpan?)GetValue(TimeoutProperty); set => SetValue(TimeoutProperty, value); }

        /// <summary>
        /// Explicit implementation: callers holding only the interface read and assign the
        /// inherited ContentView.Style.
        /// </summary>
        Style IModalDialogBase.Style { get => base.Style; set => base.Style = value; }
    }
}
