/*
 * Creates the dialogs of the main window. Every callback gets true as its first argument when the
 * dialog was cancelled (Cancel, No, or the frame's Close button) and false otherwise.
 */
using System;

namespace ModalDialog
{
    public interface IModalDialogManager
    {
        /// <summary>
        /// A dialog around the content. When the content's view model has no CancelCommand, the
        /// frame adds a Close button that cancels.
        /// </summary>
        IModalDialog CreateCustomModalDialog(IModalDialogContent content, Action<bool> onClose);

        /// <summary>
        /// As above; the callback also gets the dialogResult passed to Close.
        /// </summary>
        IModalDialog CreateCustomModalDialog(IModalDialogContent content, Action<bool, int> onClose);

        /// <summary>
        /// A message with an OK button (not cancelled); when isCancelable, also a Cancel button.
        /// </summary>
        IModalDialog CreateOkModalDialog(string caption, string message, Action<bool> onClose = null, string okText = "OK", bool isCancelable = false);

        /// <summary>
        /// A question with a Yes button (not cancelled) and a No button (cancelled).
        /// </summary>
        IModalDialog CreateYesNoModalDialog(string caption, string message, Action<bool> onClose, string yesText = "Yes", string noText = "No");

        /// <summary>
        /// A message over a progress bar, whose Content is a Dialogs.Progress. When isCancelable, a
        /// Cancel button closes it cancelled; onCancel also runs, with false, when the caller closes it.
        /// </summary>
        IModalDialog CreateProgressModalDialog(string message, Action<bool> onCancel, string cancelText = "Cancel", bool isCancelable = true);
    }
}
