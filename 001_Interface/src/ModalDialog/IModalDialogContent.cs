/*
 * A control shown in a custom dialog. The manager hands it the dialog, so its view model can close
 * it.
 */
namespace ModalDialog
{
    public interface IModalDialogContent
    {
        IModalDialog ModalDialog { get; set; }
    }
}
