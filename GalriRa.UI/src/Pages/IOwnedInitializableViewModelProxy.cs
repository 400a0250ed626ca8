/*
 * Disposable holder for an optional view model that is initialized through a supplied initializer.
 */
using Qualefen.Initialization;
using Qualefen.ViewModels;
using System;

namespace GalriRa.UI.Pages;

public interface IOwnedInitializableViewModelProxy : IDisposable
{
     IInitializableViewModel? ViewModel { get; }

     void Initialize(IInitializer initializer);
}
