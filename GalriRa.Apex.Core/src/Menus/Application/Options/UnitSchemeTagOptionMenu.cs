/*
 * Adds a Units submenu with one item per supported unit scheme and keeps the check mark and the
 * analysis session in step with the unit scheme session. Selecting an item only asks the unit
 * scheme session to update. The session's ValueChanged event then moves the check mark, pushes the
 * new tag into the analysis session and records a breadcrumb. The item lookup dictionary is filled
 * during construction and read by the handler, and Dispose removes the event subscription.
 */
using Autofac.Features.OwnedInstances;

using Microsoft.Maui.Controls;

using GalriRa.Apex.Core.Resources;
using GalriRa.Apps.Sessions;
using GalriRa.Tags;
using GalriRa.Tags.Schema;

using Qualefen;
using Qualefen.Input;

using Sentry;

using System;
using System.Collections.Generic;

namespace GalriRa.Apex.Core.Menus.Application.Options;

public class UnitSchemeTagOptionMenu : IUnitSchemeTagOptionMenu
{
    private readonly IUnitSchemeSession m_unitSchemeSession;
    private readonly IAnalysisSession m_analysisSession;
    private readonly IHub m_sentryHub;

    private Boolean m_isDisposed;

    public UnitSchemeTagOptionMenu(
        MenuBarItem menuBarItem,
        IUnitSchemeSession unitSchemeSession,
        IAnalysisSession analysisSession,
        IHub sentryHub,
        ICommandFactory commandFactory)
    {
        m_unitSchemeSession = unitSchemeSession;
        m_analysisSession = analysisSession;
        m_sentryHub = sentryHub;

        // Create a sub-menu for the unit scheme tags
        var unitSchemeTagMenu =
            new MenuFlyoutSubItem
            {
                Text = Strings.MenuBar_Units,
            };

        // Add each unit scheme tag to the menu.
        unitSchemeTagMenu.Add(CreateMenuFlyoutItem(UnitSchemeTags.Metric));
        unitSchemeTagMenu.Add(CreateMenuFlyoutItem(UnitSchemeTags.UK));
        unitSchemeTagMenu.Add(CreateMenuFlyoutItem(UnitSchemeTags.US));

        // Register to update the menu, and session, when the unit scheme tag changes.
        m_unitSchemeSession.UnitSchemeTag.ValueChanged
            += UnitSchemeSession_UnitSchemeTag_ValueChanged;

        // Add this menu to the menu bar
        menuBarItem.Add(unitSchemeTagMenu);

        // Runs during construction, which works because field initializers for both dictionaries
        // run before the constructor body. Adding the same tag twice throws from Dictionary.Add,
        // and a tag missing from the display-name map throws KeyNotFoundException.
        MenuFlyoutItem CreateMenuFlyoutItem(UnitSchemeTag unitSchemeTag)
        {
            var displayName = s_unitSchemeTagToDisplayNameMap[unitSchemeTag];
            // The item starts checked only if it matches the session's current value. For example,
            // if Metric is current, its text is the metric display name, a space and the glyph.
            var unitSchemeTagOption = new MenuFlyoutItem
            {
                Command = commandFactory.Create<UnitSchemeTag>(UpdateUnitSchemeTag),
                CommandParameter = unitSchemeTag,
                Text = m_unitSchemeSession.UnitSchemeTag.Value == unitSchemeTag
                    ? $"{displayName} {s_selectedGlyph}"
                    : displayName
            };

            m_unitSchemeOptions.Add(unitSchemeTag, unitSchemeTagOption);

            return unitSchemeTagOption;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(Boolean disposing)
    {
        // The flag makes repeated Dispose calls do nothing. With disposing false nothing is
        // released, since the only resource is a managed event subscription.
        if (disposing && !m_isDisposed)
        {
            m_isDisposed = true;

            m_unitSchemeSession.UnitSchemeTag.ValueChanged -= UnitSchemeSession_UnitSchemeTag_ValueChanged;
        }
    }

    private const Char s_selectedGlyph = '✓';
    private readonly Dictionary<UnitSchemeTag, MenuFlyoutItem> m_unitSchemeOptions = new();
    private static readonly Dictionary<UnitSchemeTag, String> s_unitSchemeTagToDisplayNameMap = new()
    {
        { UnitSchemeTags.Metric, Strings.UnitSchemeTag_Metric_DisplayName },
        { UnitSchemeTags.UK, Strings.UnitSchemeTag_UK_DisplayName },
        { UnitSchemeTags.US, Strings.UnitSchemeTag_US_DisplayName }
    };

    private void UnitSchemeSession_UnitSchemeTag_ValueChanged(Object sender, ValueChangedEventArgs<UnitSchemeTag> e)
    {
        // The old and new values must both be among the three tags added in the constructor, or
        // the lookup throws. The old item is reset to its plain name and the new item gets the
        // glyph appended. If old and new were equal, the item would still end with a single mark.
        m_unitSchemeOptions[e.OldValue].Text = s_unitSchemeTagToDisplayNameMap[e.OldValue];

        // After the mark moves, the cast below sets the engine-side session's tag. The cast throws
        // InvalidCastException if the injected session does not implement that interface.
        var newValue = m_unitSchemeOptions[e.NewValue];
        newValue.Text += $" {s_selectedGlyph}";

        ((GalriRa.AnalysisEngine.Presenter.IAnalysisSession)m_analysisSession).UnitSchemeTag.Value = e.NewValue;

        m_sentryHub.AddBreadcrumb(
            message: "Unit scheme settings changed.",
            category: "settings",
            type: "debug",
            data: new Dictionary<String, String> { { "old_unit", e.OldValue.Value }, { "new_unit", e.NewValue.Value } });
    }

    /// <summary>
    /// Does not touch the menu directly; the visible change happens only when the session raises
    /// ValueChanged.
    /// </summary>
    private void UpdateUnitSchemeTag(UnitSchemeTag unitSchemeTag)
    {
        m_unitSchemeSession.Update(unitSchemeTag);
    }
}
