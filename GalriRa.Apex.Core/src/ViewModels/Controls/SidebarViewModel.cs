/*
 * Sidebar view model that exposes the workspace's primary outing (name, creation time, loaded
 * flag), its laps and the selected lap, and keeps the analysis session's primary span in step with
 * that selection. On a primary-outing change it raises notifications, rebuilds the lap list from
 * the session's primary span, then re-derives the selection from the span's current range. The
 * laps must be rebuilt before the selection, because the selection is searched in them. Setting
 * SelectedLap works the other way: it stops playback and moves the span's range and cursor to the
 * chosen lap or to the whole outing.
 */
using GalriRa.Apex.Core.DataModels;
using GalriRa.Apex.Core.Extensions;
using GalriRa.Apex.Core.Workspace;
using GalriRa.Apps.Sessions;
using GalriRa.DataAccess.Documents;
using GalriRa.Persistence.Documents;
using CommunityToolkit.Mvvm.ComponentModel;
using Qualefen;
using Qualefen.Data;
using Qualefen.Playback;
using Qualefen.TimeRegions;
using Sentry;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.Apex.Core.ViewModels.Controls;

public partial class SidebarViewModel : ObservableObject, ISidebarViewModel, IDisposable
{
	private readonly IWorkspaceContext m_workspace;
	private readonly IAnalysisSession m_analysisSession;
	private readonly TimeRangeFactory m_timeRangeFactory;

	private LapItem? m_selectedLap = null;
	private bool m_isDisposed = false;

	public SidebarViewModel(IWorkspaceContext workspace, IAnalysisSession analysisSession, TimeRangeFactory timeRangeFactory)
	{
		m_workspace = workspace;
		m_analysisSession = analysisSession;
		m_timeRangeFactory = timeRangeFactory;

		// This is the only event subscription; it stays until Dispose removes it.
		workspace.PrimaryOuting.ValueChanged += WorkspaceContext_PrimaryOuting_ValueChanged;
	}

    public void Dispose()
    {
        Dispose(true);
		GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The flag makes repeated calls harmless. Nothing happens when disposing is false.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if(disposing && !m_isDisposed)
		{
			m_isDisposed = true;

			m_workspace.PrimaryOuting.ValueChanged -= WorkspaceContext_PrimaryOuting_ValueChanged;
		}
    }

	public string? PrimaryOutingName	=> m_workspace.PrimaryOuting.Value?.Name.Value;
	public DateTime? PrimaryOutingCreatedTime	=> m_workspace.PrimaryOuting.Value?.LocalCreatedTime;

	public bool IsPrimaryOutingLoaded => m_workspace.PrimaryOuting.Value != null;

	[ObservableProperty]
	public partial IReadOnlyList<LapItem>? OutingLaps { get; private set; }
	/// <summary>
	/// The setter never stores the value directly. UpdateAnalysisSessionWithNewSelectedLap decides
	/// what is stored and may replace the value with null.
	/// </summary>
	public LapItem? SelectedLap
	{
		get	=> m_selectedLap;
		set	=> UpdateAnalysisSessionWithNewSelectedLap(value);
	}

	private void WorkspaceContext_PrimaryOuting_ValueChanged(object? sender, ValueChangedEventArgs<IOuting> e)
	{
		OnPropertyChanged(nameof(IsPrimaryOutingLoaded));
		OnPropertyChanged(nameof(PrimaryOutingName));
		OnPropertyChanged(nameof(PrimaryOutingCreatedTime));

		UpdateOutingLaps();
		UpdateSelectedLap();
	}

	[ExcludeFromCodeCoverage]
	private void UpdateOutingLaps()
	{
		var outingDataProvider = m_analysisSession.PrimarySpan.Value?.OutingDataProvider;

		if(outingDataProvider != null)
        {
			// Laps are numbered from 1 in list order. Every lap whose duration equals the minimum
			// is flagged fastest, so ties flag several: durations 62 s, 60 s, 60 s flag laps 2 and
			// 3.
			var laps = outingDataProvider.PrimaryTimeRegions.Value.Where(r => r.Type == TimeRegionType.Lap).ToList();

            if (laps.Count > 0)
            {
                var fastestLap = laps.Min(r => r.Duration);

                OutingLaps =
                [
                    .. laps.Select((r, i) => new LapItem(i + 1, r, r.Duration == fastestLap)),
                ];
            }
            else if (laps.Count == 0 && outingDataProvider.OutingPrimaryTimeRegions.Count == 1)
            {
                // With no lap regions but exactly one outing time region, that region is shown as
                // a single lap 1 marked fastest.
                OutingLaps = [.. outingDataProvider.OutingPrimaryTimeRegions.Select(r => new LapItem(1, r, true))];
            }
            else
            {
                OutingLaps = null;
            }
        }
        else
        {
            OutingLaps = null;
        }
    }

	private void UpdateSelectedLap()
	{
		var currentSpan = m_analysisSession.PrimarySpan.Value?.OutingDataSpan.Range.Value;
		// Matches on start, end and duration. If nothing matches, or there is no range, the
		// selection becomes null. SingleOrDefault throws if more than one lap matches.
		var newSelectedLap = currentSpan != null ? OutingLaps?.SingleOrDefault(l => l.SourceTimeRegion.Duration == currentSpan.Duration && l.SourceTimeRegion.Start == currentSpan.Start && l.SourceTimeRegion.End == currentSpan.End) : null;

		// Writes the field and raises the notification directly, bypassing the setter so the
		// session's range and playback are left alone.
		m_selectedLap = newSelectedLap;
		OnPropertyChanged(nameof(SelectedLap));
	}

    private void UpdateAnalysisSessionWithNewSelectedLap(LapItem? selectedLap)
    {
		ITimeRange? selectedRange = null;

		if(selectedLap != null)
		{
			// The chosen lap counts only if it equals a region in the span's current primary time
			// regions; otherwise the fallback below applies.
			selectedRange = m_analysisSession.PrimarySpan.Value?.OutingDataSpan.OutingDataProvider.PrimaryTimeRegions.Value.SingleOrDefault(r => r.Equals(selectedLap.SourceTimeRegion));
		}
		
		if(selectedRange == null)
		{
			if(m_analysisSession.PrimarySpan.Value != null)
			{
				// The fallback range runs from zero to the provider's full duration, and the
				// selection is cleared.
				selectedRange = m_timeRangeFactory(TimeSpan.Zero, m_analysisSession.PrimarySpan.Value.OutingDataSpan.OutingDataProvider.Duration);
			}

			selectedLap = null;
		}

		// Raises a change notification only when the stored lap actually differs.
		SetProperty(ref m_selectedLap, selectedLap, nameof(SelectedLap));

		if(m_analysisSession.PrimarySpan.Value != null)
        {
            // Playback is stopped before the range and cursor move. The cursor goes to the range
            // start, or to zero when there is no range.
            m_analysisSession.PrimarySpan.Value.PlaybackController.Stop();

            m_analysisSession.PrimarySpan.Value.OutingDataSpan.Range.Value = selectedRange;
            m_analysisSession.PrimarySpan.Value.OutingDataSpan.Cursor = selectedRange != null ? selectedRange.Start : TimeSpan.Zero;
		}
    }

}
