/*
 * A view model that can be initialized and reports property changes.
 */
using System.ComponentModel;
using Qualefen.Initialization;

namespace Qualefen.ViewModels
{
    public interface IInitializableViewModel : IInitializable, INotifyPropertyChanged
    {
    }
}
