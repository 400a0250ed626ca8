/*
 * Sidebar state for the primary outing: its name and creation time, its laps, and the selected
 * lap.
 */
using GalriRa.Apex.Core.DataModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.Apex.Core.ViewModels.Controls;

public interface ISidebarViewModel
{
    /// <summary>
    /// When this is true, callers can treat PrimaryOutingName and PrimaryOutingCreatedTime as
    /// non-null without further checks.
    /// </summary>
    [MemberNotNullWhen(true, nameof(PrimaryOutingName), nameof(PrimaryOutingCreatedTime))]
    bool IsPrimaryOutingLoaded { get; }

    string? PrimaryOutingName { get; }

    DateTime? PrimaryOutingCreatedTime { get; }

    IReadOnlyList<LapItem> OutingLaps { get; }

    LapItem SelectedLap { get; set; }
}
