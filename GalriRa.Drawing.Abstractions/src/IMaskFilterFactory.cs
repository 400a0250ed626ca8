/*
 * Builds blur mask filters from a BlurStyle and a sigma value.
 */
namespace GalriRa.Drawing
{
    public interface IMaskFilterFactory
    {
        IMaskFilter CreateBlur(BlurStyle blurStyle, float sigma);
    }
}
