/*
 * Contract for turning any object into its YAML text form.
 */
namespace Qualefen.Yaml
{
    public interface ISerializer
    {
        string Serialize(object obj);
    }
}
