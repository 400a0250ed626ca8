using System.ComponentModel;

namespace GalriRa.DataAccess.Documents
{
    /// <summary>
    /// Defines an entity whose identifier can be updated.
    /// </summary>
    public interface ICanUpdateId
    {
        /// <summary>
        /// Updates the identifier.
        /// </summary>
        [Browsable(false)]
        void UpdateId(int id);
    }
}
