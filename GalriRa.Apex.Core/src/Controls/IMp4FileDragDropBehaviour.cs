/*
 * Disposable bindable behaviour exposing a settable string command for dropped MP4 files; the
 * delegate builds one for a given drop view.
 */
using System;
using Qualefen.Input;
using Microsoft.Maui.Controls;

namespace GalriRa.Apex.Core.Controls;

public interface IMp4FileDragDropBehaviour : IBindableObject, IDisposable
{
    ICommand<string> Mp4FileDroppedCommand { get; set; }
}

public delegate IMp4FileDragDropBehaviour Mp4FileDragDropBehaviourFactory(View dropView);
