/*
 * Common view model shape for outing properties, plus three kinds that add no members.
 */
using GalriRa.Tags.Schema;

namespace GalriRa.Apps.ViewModels.Outings
{
    public interface IOutingPropertyViewModel
    {
         string Name { get;  }

        object Value { get; }

        /// <summary>
        /// RawValue is exposed alongside Value as a separate object.
        /// </summary>
        object RawValue { get; }

        UnitTag UnitTag { get; }
    }

    /// <summary>
    /// These three interfaces add no members; each kind has its own factory delegate that returns
    /// it.
    /// </summary>
    public interface IDefaultOutingPropertyViewModel : IOutingPropertyViewModel
    {
    }

    public interface ITimeOutingPropertyViewModel : IOutingPropertyViewModel
    {
    }

    public interface INumericalOutingPropertyViewModel : IOutingPropertyViewModel
    {
    }
}
