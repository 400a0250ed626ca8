/*
 * Exposes an identifier whose type the implementer chooses: Guid or string here.
 */
namespace GalriRa.Persistence
{
    public interface IIdentifiable<T>
    {
        T Id { get; }
    }
}
