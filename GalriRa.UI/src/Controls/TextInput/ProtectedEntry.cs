/*
 * Content view that exposes the bindable properties a protected-input layout needs: whether the
 * content is hidden, the value being edited, a title, and separate styles for the entry and the
 * title. It adds no behaviour of its own; content placed inside it can bind to these properties.
 * Only the value binds two ways, so edits flow back to the source, while the flags, title and
 * styles flow one way in.
 */
using Microsoft.Maui.Controls;
using System;
using System.Runtime.CompilerServices;

namespace GalriRa.UI.Controls.TextInput;

/// <summary>
/// Control for editing protected content.
/// </summary>
public class ProtectedEntry : ContentView
{
    #region Properties

    /// <summary>
    /// Defaults to true, so the content starts hidden until a binding or setter turns this off.
    /// </summary>
    public static readonly BindableProperty HideEntryContentProperty = BindableProperty.Create(
        propertyName: nameof(HideEntryContent),
        returnType: typeof(bool),
        declaringType: typeof(ProtectedEntry),
        defaultValue: true,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// The only two-way property here: changes made through the view are written back to the bound
    /// source. It starts as an empty string rather than null.
    /// </summary>
    public static readonly BindableProperty EntryValueProperty = BindableProperty.Create(
        propertyName: nameof(EntryValue),
        returnType: typeof(string),
        declaringType: typeof(ProtectedEntry),
        defaultValue: String.Empty,
        defaultBindingMode: BindingMode.TwoWay);

    /// <summary>
    /// Starts empty, so an unbound title renders as no text.
    /// </summary>
    public static readonly BindableProperty EntryTitleProperty = BindableProperty.Create(
        propertyName: nameof(EntryTitle),
        returnType: typeof(string),
        declaringType: typeof(ProtectedEntry),
        defaultValue: String.Empty,
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// No default value is given, so the style stays null until set.
    /// </summary>
    public static readonly BindableProperty EntryStyleProperty = BindableProperty.Create(
        propertyName: nameof(EntryStyle),
        returnType: typeof(Style),
        declaringType: typeof(ProtectedEntry),
        defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Like the entry style, this has no default and is null until assigned.
    /// </summary>
    public static readonly BindableProperty EntryTitleStyleProperty = BindableProperty.Create(
        propertyName: nameof(EntryTitleStyle),
        returnType: typeof(Style),
        declaringType: typeof(ProtectedEntry),
        defaultBindingMode: BindingMode.OneWay);
    
    public bool HideEntryContent
    {
        get => (bool)GetValue(HideEntryContentProperty);
        set => SetValue(HideEntryContentProperty, value);
    }

    public string EntryValue
    {
        get => (string)GetValue(EntryValueProperty);
        set => SetValue(EntryValueProperty, value);
    }

    public string EntryTitle
    {
        get => (string)GetValue(EntryTitleProperty);
        set => SetValue(EntryTitleProperty, value);
    }

    public Style EntryStyle
    {
        get => (Style)GetValue(EntryStyleProperty);
        set => SetValue(EntryStyleProperty, value);
    }

    public Style EntryTitleStyle
    {
        get => (Style)GetValue(EntryTitleStyleProperty);
        set => SetValue(EntryTitleStyleProperty, value);
    }
    #endregion

}
