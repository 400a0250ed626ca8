/*
 * Exposes a settable, nullable binding context.
 */
namespace GalriRa.UI;

public interface IHasBindingContext
{
    object? BindingContext { get; set; }
}
