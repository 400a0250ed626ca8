/*
 * Builds the Velrator rev counter by turning two serialized picture resources into pictures and
 * passing them, with the drawing services and a rev limit, straight to TachoOverlayRendererBase.
 * The class holds no state and adds nothing beyond its constructor, so all rendering happens in
 * the base.
 */
using Autofac.Features.OwnedInstances;
using GalriRa.Drawing;
using GalriRa.Overlays.Performance.Common.Renderers;
using System;
using System.Diagnostics.CodeAnalysis;

using static Qualefen.Extensions.ThrowHelper;
using static GalriRa.Overlays.Performance.Osprey.Renderers.OspreyRendererHelper;

namespace GalriRa.Overlays.Performance.Osprey.Renderers.Velrator.Tacho
{
    /// <summary>
    /// Velrator rev counter: supplies the empty dial picture, the auto-stop icon and the rev
    /// ceiling; the base class does the drawing.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TachoOverlayRenderer : TachoOverlayRendererBase
    {
        /// <summary>
        /// Resource name for the dial background, resolved through
        /// OspreyRendererHelper.CreatePicture with the picture factory when the renderer is
        /// constructed.
        /// </summary>
        private const string s_emptyVelratorImageResourceName = "GalriRa.Overlays.Performance.Osprey.serialized.empty_velrator_tacho.svg.picture";
        /// <summary>
        /// Resource name for the auto-stop icon, resolved the same way; the result is the second
        /// picture argument to the base constructor.
        /// </summary>
        private const string s_autoStopImageResourceName = "GalriRa.Overlays.Performance.Osprey.serialized.icn_Auto_Start_m.svg.picture";
        /// <summary>
        /// Rev ceiling handed to the base constructor as its last argument.
        /// </summary>
        private const int s_maxRevs = 7000;

        /// <summary>
        /// Arguments are evaluated left to right, so pictureFactory is null-checked inside the
        /// first CreatePicture call before the second call reuses it; the remaining services go to
        /// the base unchanged.
        /// </summary>
        public TachoOverlayRenderer(PictureFactory pictureFactory,
                                    IFontRegistrar fontRegistrar,
                                    IPictureRecorder pictureRecorder,
                                    IMaskFilterFactory maskFilterFactory,
                                    Func<IStyle> styleFactory,
                                    Func<Owned<IPathBuilder>> pathBuilderFactory,
                                    IImageFilterFactory imageFilterFactory) : base(OspreyRendererHelper.CreatePicture(pictureFactory.ThrowIfNull(nameof(pictureFactory)), s_emptyVelratorImageResourceName),
                                                                                   OspreyRendererHelper.CreatePicture(pictureFactory, s_autoStopImageResourceName),
                                                                                   fontRegistrar,
                                                                                   pictureRecorder,
                                                                                   maskFilterFactory,
                                                                                   styleFactory,
                                                                                   pathBuilderFactory,
                                                                                   imageFilterFactory,
                                                                                   s_maxRevs)
        {

        }
    }
}
