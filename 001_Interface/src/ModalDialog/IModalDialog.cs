/*
 * A dialog shown as a layer over the main window. Show returns at once; the dialog's callback runs
 * when it is closed.
 */
namespace ModalDialog
{
    public interface IModalDialog
    {
        /// <summary>
        /// What the dialog shows inside its frame: the custom content, the message text, or the
        /// Progress control of a progress dialog.
        /// </summary>
        object Content { get; }

        /// <summary>
        /// Puts the dialog on top of the window, over any dialog already shown; with animate it
        /// fades in. Does nothing once shown or closed. Callable from any thread.
        /// </summary>
        void Show(bool animate = false);

        /// <summary>
        /// Removes the dialog and calls its callback with Canceled (and dialogResult where the
        /// callback takes one). Only the first call counts. Callable from any thread.
        /// </summary>
        void Close(bool Canceled = false, int dialogResult = 0);
    }
}
