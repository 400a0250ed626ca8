/*
 * Anything with a settable Show flag for its visibility.
 */
namespace GalriRa.UI
{
    public interface IShowable
    {
        bool Show { get; set; }
    }
}
