/*
 * Delegate that builds a titled text-dialog option with an optional action.
 */
using System;

namespace GalriRa.UI.Dialogs;

public delegate IModalTextDialogOption ModalTextDialogOptionFactory(string title, IModalTextDialog modalTextDialog, Action? action = null);
