/*
 * Registers the drawing library's classes with an Autofac container so consumers resolve them
 * through interfaces. Registrations without a lifetime call create a new instance on every
 * resolution. The two filter factories live once per lifetime scope, and the font registrar is one
 * shared instance for the whole container. The factories get their wrapper-creating delegates from
 * Autofac, so only the wrapper types need a registration.
 */
using Autofac;

namespace GalriRa.Drawing
{
    public class DrawingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Canvas
            builder.RegisterType<Canvas>().As<ICanvas>().As<ISKCanvasWrapper>();

            // Bitmap
            builder.RegisterType<Bitmap>().As<IBitmap>();

            // MaskFilter
            builder.RegisterType<MaskFilter>().As<IMaskFilter>();
            // Autofac builds the factory's Func<SKMaskFilter, IMaskFilter> argument itself; each
            // call resolves a new MaskFilter with the given SKMaskFilter as its constructor
            // argument.
            builder.RegisterType<MaskFilterFactory>().As<IMaskFilterFactory>().InstancePerLifetimeScope();

            // FontRegsitrar
            builder.RegisterType<DefaultFontRegistrar>().As<IFontRegistrar>().SingleInstance();

            // FileWriterStream
            builder.RegisterType<FileWriterStream>().As<IFileWriterStream>();

            // GradientBrush
            builder.RegisterType<GradientBrush>().As<IGradientBrush>();

            // GradientStop
            builder.RegisterType<GradientStop>().As<IGradientStop>();

            // ImageFilter
            builder.RegisterType<ImageFilter>().As<IImageFilter>();
            builder.RegisterType<ImageFilterFactory>().As<IImageFilterFactory>().InstancePerLifetimeScope();

            // PathBuilder
            builder.RegisterType<PathBuilder>().As<IPathBuilder>();

            // Picture
            builder.RegisterType<Picture>().As<IPicture>();

            // PictureRecorder
            builder.RegisterType<PictureRecorder>().As<IPictureRecorder>();

            // Style
            builder.RegisterType<Style>().As<IStyle>();

            // SvgCanvas
            builder.RegisterType<SvgCanvas>().As<ISvgCanvas>();

            // TextStyle
            builder.RegisterType<TextStyle>().As<ITextStyle>();
        }
    }
}
