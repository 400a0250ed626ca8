/*
 * Disposable holder for an optional initializable view model.
 */
using Qualefen.ViewModels;
using System;

namespace GalriRa.UI.Pages;

public interface IInitializableViewModelProxy : IDisposable
{
    IInitializableViewModel? ViewModel { get; }
}
