/*
 * The outcome of an action together with an optional message for an OK dialog.
 */
namespace ModalDialog.Types
{
    public class ModalDialogResult
    {
        public ModalDialogResult(bool result, string displayCaption, string displayMessage)
        {
            Result = result;
            DisplayCaption = displayCaption;
            DisplayMessage = displayMessage;
        }

        /// <summary>
        /// Whether the action succeeded.
        /// </summary>
        public bool Result { get; }

        public string DisplayCaption { get; set; }

        public string DisplayMessage { get; set; }

        /// <summary>
        /// True when there is a caption or a message to show.
        /// </summary>
        public bool ShouldDisplayOkDialog => !string.IsNullOrEmpty(DisplayCaption) || !string.IsNullOrEmpty(DisplayMessage);
    }
}
