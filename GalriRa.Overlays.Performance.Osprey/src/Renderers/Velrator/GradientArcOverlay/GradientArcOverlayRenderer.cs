/*
 * Supplies the gradient-arc base renderer with a picture made by
 * OspreyRendererHelper.CreatePicture from the given factory and a fixed resource name, passing the
 * path builder factory, recorder and arc side through unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Overlays;
using Qualefen.Extensions;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.GradientArcOverlay
{
    [ExcludeFromCodeCoverage]
    public abstract class GradientArcOverlayRenderer<TOverlay> : GradientArcOverlayRendererBase<TOverlay> where TOverlay : class, IGradientPositionOverlay
    {
        /// <summary>
        /// Built only from nameof values, so the name's prefix is the dotted namespace path
        /// followed by the fixed resource suffix.
        /// </summary>
        private const string s_emptyArcName = $"{nameof(GalriRa)}.{nameof(Overlays)}.{nameof(Performance)}.{nameof(Osprey)}.serialized.empty_sport_throttle_brake_arc.svg.picture";

        /// <summary>
        /// The factory is null-checked before the base constructor runs, because it is used inside
        /// the base-call arguments.
        /// </summary>
        protected GradientArcOverlayRenderer(PictureFactory pictureFactory, Func<Autofac.Features.OwnedInstances.Owned<IPathBuilder>> pathBuilderFactory, IPictureRecorder pictureRecorder, bool arcRight)
            : base(OspreyRendererHelper.CreatePicture(pictureFactory.ThrowIfNull(nameof(pictureFactory)), s_emptyArcName), pathBuilderFactory, pictureRecorder, arcRight)
        {
        }
    }
}
