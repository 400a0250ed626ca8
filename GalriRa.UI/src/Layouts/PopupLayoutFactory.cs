/*
 * Delegate that creates a popup from a content template and a displayable binding context. By
 * default the footer is hidden, and there is no header text, footer template, animation or
 * auto-sizing.
 */
using GalriRa.UI.Abstraction.Enums;
using GalriRa.UI.Abstraction.Presentation;
using Microsoft.Maui.Controls;

namespace GalriRa.UI.Layouts;

public delegate IPopupLayout PopupLayoutFactory
(
    DataTemplate contentTemplate,
    IPopupDisplayable bindingContext,
    PopupDisplayMode popupDisplayMode = PopupDisplayMode.HideFooter,
    string? headerText = null,
    DataTemplate? footerTemplate = null,
    PopupAnimationMode animationMode = PopupAnimationMode.None,
    PopupAutoSizeMode autoSizeMode = PopupAutoSizeMode.None
);
