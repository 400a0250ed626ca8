/*
 * An analysis view model for overlays that requires initialization and exposes an overlay layout
 * container, the current layout tag and a read-only list of layout tags.
 */
using GalriRa.AnalysisEngine.Presenter.ViewModels;
using GalriRa.Overlays.Layout;
using GalriRa.Tags.Overlays.Schema;
using Qualefen.ViewModels;

using System.Collections.Generic;

namespace GalriRa.Apps.ViewModels.Analysis
{
    public interface IAnalysisOverlayViewModel : IAnalysisBaseViewModel, IInitializableViewModel
    {
        /// <summary>
        /// The container that holds the overlay layout.
        /// </summary>
        IOverlayLayoutContainer OverlayLayoutContainer { get; }

        OverlayGroupTag OverlayLayout { get; }

        /// <summary>
        /// A read-only list of layout tags, which callers cannot change through this interface.
        /// </summary>
        IReadOnlyList<OverlayGroupTag> AvailableOverlayLayouts { get; }
    }
}
