/*
 * Wraps a time region for display with a fixed weight of 1 and a best flag set at construction. It
 * also has a selected flag that raises change notification through the base class when set.
 */
using System;
using Qualefen.Attributes;
using Qualefen.Extensions;
using Qualefen.Presentation;
using Qualefen.Threading;
using Qualefen.TimeRegions;

namespace GalriRa.AnalysisEngine.Presenter.ViewModels
{
    public class WeightedTimeRegionViewModel : NotificationObject, IWeightedTimeRegionViewModel
    {
        private bool m_isSelected;
        /// <summary>
        /// Every instance reports this same weight, and no member changes it.
        /// </summary>
        private const double s_weight = 1d;

        public WeightedTimeRegionViewModel(ITimeRegion timeRegion, [ValidatedNotNull] Lazy<IDispatcher> dispatcher, bool isBest = false)
            : base(dispatcher)
        {
            TimeRegion = timeRegion.ThrowIfNull(nameof(timeRegion));
            IsBest = isBest;
        }

        public ITimeRegion TimeRegion { get; }

        public double Weight { get => s_weight; }
        public bool IsBest { get; }
        public bool IsSelected
        {
            get => m_isSelected;
            set => SetProperty(ref m_isSelected, value);
        }
    }
}
